/*
 * Fills static delegate fields by reflection. The static constructor caches the assembly's
 * manifest module, then BindDelegateFields resolves a type from a row number and, for each public
 * field of that type, resolves a method from a token derived from the field's own token and stores
 * a delegate bound to it. The small wrappers around Module, MemberInfo, Delegate and FieldInfo
 * calls carry out each step.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RuntimeSupport { 
internal partial class DelegateFieldBinder { 
	/// <summary>
	/// Set once by the static constructor; every token lookup in BindDelegateFields resolves
	/// against this module.
	/// </summary>
	internal static Module manifestModule;
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void BindDelegateFields(int typeToken){
		// Adding 0x02000000 turns a TypeDef row number into a full token, so 5 becomes 0x02000005;
		// this type is also the delegate type for every field.
		Type type = ResolveType(manifestModule, 33554432 + typeToken);
		FieldInfo[] fields = type.GetFields();
		for (int index = 0; index < fields.Length; index++) {
			FieldInfo fieldInfo = fields[index];
			// A field token 0x04000007 plus 0x06000000 gives 0x0A000007, a MemberRef token with
			// the same row, so each field pairs with the method reference at its own row.
			MethodInfo methodInfo = (MethodInfo)ResolveMethod(manifestModule, GetMetadataToken(fieldInfo) + 100663296);
			// The null target writes a static field. CreateDelegate throws if the method's
			// signature does not fit the delegate type.
			SetFieldValue(fieldInfo, null, (MulticastDelegate)CreateDelegate(type, methodInfo));
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public DelegateFieldBinder(){
		InitializeRuntime();
		vx9sIOZQ6sWo7rNYZt5(this);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	static DelegateFieldBinder(){
		InitializeRuntime();
		manifestModule = (Module)GetManifestModule(GetTypeFromHandle(typeof(DelegateFieldBinder).TypeHandle).Assembly);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static Type ResolveType(object module, int token){
		return ((Module)module).ResolveType(token);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int GetMetadataToken(object member){
		return ((MemberInfo)member).MetadataToken;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object ResolveMethod(object module, int token){
		return ((Module)module).ResolveMethod(token);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object CreateDelegate(Type delegateType, object method){
		return Delegate.CreateDelegate(delegateType, (MethodInfo)method);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetFieldValue(object field, object target, object value){
		((FieldInfo)field).SetValue(target, value);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool AlwaysTrue(){
		return true;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool AlwaysFalse(){
		return false;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void InitializeRuntime(){
		cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.VHNNZ0sznHmnD();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static Type GetTypeFromHandle(RuntimeTypeHandle handle){
		return Type.GetTypeFromHandle(handle);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetManifestModule(object assembly){
		return ((Assembly)assembly).ManifestModule;
	}
	internal delegate void InstanceCallback(object o);
}
}
