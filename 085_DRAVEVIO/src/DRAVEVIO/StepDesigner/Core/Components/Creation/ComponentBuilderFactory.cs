/*
 * Maps a control type to a builder by scanning the container's registrations for the first
 * implementation type that derives from the configured open generic type closed over that control,
 * then resolving ComponentBuilder of that type from the same container.
 */
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders;
using Autofac;
using System;
using System.Linq;

namespace DRAVEVIO.StepDesigner.Core.Components.Creation
{
	public class ComponentBuilderFactory : IComponentBuilderFactory
	{
		private readonly IComponentContext _context;
		/// <summary>
		/// Open generic definition sought in each candidate's base chain; its first type argument
		/// names the control.
		/// </summary>
		private readonly Type _parentOpenGenericType;

		public ComponentBuilderFactory(IComponentContext context, Type parentOpenGenericType)
		{
			_context = context;
			_parentOpenGenericType = parentOpenGenericType;
		}

		public IComponentBuilder GetBuilder(Type controlType)
		{
			Type componentType = FindComponentType(controlType);
			Type builderType = typeof(ComponentBuilder<>).MakeGenericType(componentType);
			return (IComponentBuilder)_context.Resolve(builderType);
		}

		private Type FindComponentType(Type controlType)
		{
			// Registration order decides ties; First throws InvalidOperationException when no
			// registration matches.
			return _context.ComponentRegistry.Registrations.Select((reg) => reg.Activator.LimitType).First((t) => MatchesControlType(t, controlType));
		}

		private bool MatchesControlType(Type candidate, Type controlType)
		{
			// The walk starts at the base type, so a candidate that is itself the closed generic
			// type never matches.
			Type baseType = candidate.BaseType;
			while (baseType != null)
			{
				if (baseType.IsGenericType
					&& baseType.GetGenericTypeDefinition() == _parentOpenGenericType
					&& baseType.GetGenericArguments()[0] == controlType)
				{
					return true;
				}
				baseType = baseType.BaseType;
			}
			return false;
		}
	}
}
