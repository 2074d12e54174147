/*
 * Contracts for resolving a type's serialization contract and for reading and writing member
 * values on a target, plus a constructor delegate.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}

	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}

	public interface IValueProvider
	{
		void SetValue(object target, object value);
		object GetValue(object target);
	}

	public delegate object ObjectConstructor<T>(params object[] args);
}
