/*
 * Autofac registrations: the service and each file-type handler are single shared instances; the
 * service receives every IVersioning registration, and script and XML handlers can also be
 * resolved by their own type.
 */
using Autofac;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public class VersioningAutofacModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			builder.RegisterType<VersioningService>().As<IVersioningService>().SingleInstance();
			builder.RegisterType<ExcelVersioning>().As<IVersioning>().SingleInstance();
			builder.RegisterType<ScriptVersioning>().AsSelf().As<IVersioning>().SingleInstance();
			builder.RegisterType<EncryptedScriptVersioning>().As<IVersioning>().SingleInstance();
			builder.RegisterType<EncryptedXmlVersioning>().As<IVersioning>().SingleInstance();
			builder.RegisterType<XmlVersioning>().AsSelf().As<IVersioning>().SingleInstance();
		}
	}
}
