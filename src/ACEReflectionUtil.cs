/*
 * Finds the fields and properties of an object's runtime type that carry every one of a given set
 * of attribute types. Properties can also be filtered by a callback, which must accept at least
 * one of their matching attributes. Attribute checks compare exact types, so subclasses of a
 * required attribute do not count. Attributes inherited through the member are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class ACEReflectionUtil
{
	#region Internal delegates
	public delegate bool OnValidateAttribute(Attribute attribute);
	#endregion

	#region Properties
	public static BindingFlags DefaultFlags
	{
		get
		{
			// DeclaredOnly limits results to members declared on the target's own type, so the
			// default overloads return no members of base classes.
			return BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
		}
	}
	#endregion

	#region Methods
	public static List<PropertyInfo> GetProperties<T>(object target, OnValidateAttribute onValidateAttribute = null) where T : Attribute
	{
		return GetProperties<T>(target, DefaultFlags, onValidateAttribute);
	}
	public static List<PropertyInfo> GetProperties<T>(object target, BindingFlags bindingFlags, OnValidateAttribute onValidateAttribute = null) where T : Attribute
	{
		return GetProperties(target, bindingFlags, onValidateAttribute, typeof(T));
	}
	public static List<PropertyInfo> GetProperties(object target, BindingFlags bindingFlags, OnValidateAttribute onValidateAttribute = null, params Type[] requiredAttributes)
	{
		// The search uses the target's runtime type, so a null target throws here.
		Type type = target.GetType();
		PropertyInfo[] properties = type.GetProperties(bindingFlags);

		List<PropertyInfo> validatedProperties = new List<PropertyInfo>();
		List<System.Attribute> foundAttributes = null;
		foreach (PropertyInfo property in properties)
		{
			if (ContainsAttributes(property, requiredAttributes))
			{
				foundAttributes = GetAttributes<PropertyInfo>(property, requiredAttributes);
				// Get all matching attributes currently found at propertytField. Check 
				// if they match the given onValidateAttribute-condition.
				bool isValid = true;
				if (onValidateAttribute != null)
				{
					//There are  onValidateAttribute-condition applied. Iterate through
					// all attributes and accept the property once a successful match has been made.
					isValid = false;
					foreach (System.Attribute attribute in foundAttributes)
					{
						if (onValidateAttribute(attribute))
						{
							isValid = true;
							break;
						}
					}
				}
				if (isValid)
				{
					validatedProperties.Add(property);
				}
			}
		}
		return validatedProperties;
	}



	public static List<FieldInfo> GetFields<T>(object target) where T : Attribute
	{
		return GetFields<T>(target, DefaultFlags);
	}
	public static List<FieldInfo> GetFields<T>(object target, BindingFlags bindingFlags) where T : Attribute
	{
		return GetFields(target, bindingFlags, typeof(T));
	}
	public static List<FieldInfo> GetFields(object target, params Type[] requiredAttributes)
	{
		return GetFields(target, DefaultFlags, requiredAttributes);
	}

	public static List<FieldInfo> GetFields(object target, BindingFlags bindingFlags, params Type[] requiredAttributes)
	{
		Type type = target.GetType();
		// Fields are filtered by attribute presence only; unlike properties, there is no callback
		// filter.
		FieldInfo[] fields = type.GetFields(bindingFlags);

		List<FieldInfo> validatedFields = new List<FieldInfo>();
		foreach (FieldInfo field in fields)
		{
			if (ContainsAttributes(field, requiredAttributes))
			{
				validatedFields.Add(field);
			}
		}
		return validatedFields;
	}

	public static bool ContainsAttributes<T>(T memberInfo, Type requiredAttribute) where T : MemberInfo
	{
		return ContainsAttributes(memberInfo, new Type[] { requiredAttribute });
	}
	public static bool ContainsAttributes<T>(T memberInfo, Type[] requiredAttributes) where T : MemberInfo
	{
		// Attribute types are compared with List.Contains, which means exact type equality. An
		// empty requiredAttributes array leaves the result true, so every member passes.
		List<Type> attributeTypes = new List<Type>(Array.ConvertAll(memberInfo.GetCustomAttributes(false), item => item.GetType()));

		bool containsAllRequirements = true;
		foreach (Type requiredAttribute in requiredAttributes)
		{
			if (!attributeTypes.Contains(requiredAttribute))
			{
				containsAllRequirements = false;
				break;
			}
		}
		return containsAllRequirements;
	}

	/// <summary>
	/// Returns the member's own attributes whose exact type appears in filteredAttributes; an empty
	/// filter removes them all.
	/// </summary>
	public static List<System.Attribute> GetAttributes<T>(T memberInfo, Type[] filteredAttributes) where T : MemberInfo
	{
		// Get all attributes for member info.
		List<Attribute> attributes = new List<Attribute>(Array.ConvertAll(memberInfo.GetCustomAttributes(false), item => (System.Attribute)item));

		// Remove if not applying to the required attribute types
		attributes.RemoveAll((attribute) =>
		{
			foreach(Type requiredAttribute in filteredAttributes)
			{
				// Exact type match, so an attribute deriving from a required type is removed.
				if (requiredAttribute.Equals(attribute.GetType()))
				{
					//Attribute is of a required attribute type
					return false;
				}
			}
			return true;
		});

		return attributes;
	} 
	#endregion
}
