/*
 * Lets TypeDescriptor consumers show custom property labels. PropertyDisplayNameAttribute holds a
 * label string. PropertyDisplayConverter, once attached to a type as its TypeConverter, wraps each
 * of an instance's property descriptors in a PropertyDisplayPropertyDescriptor. That wrapper
 * returns the attribute's label as DisplayName and forwards every other member to the wrapped
 * descriptor.
 */
using System;
using System.ComponentModel;

namespace NauPlaying
{
	/// <summary>
	/// PropertyDisplayName
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	class PropertyDisplayNameAttribute : Attribute
	{
		/// <summary>
		/// Set only by the constructor and exposed without a setter, so the label never changes
		/// after construction.
		/// </summary>
		private string myPropertyDisplayName;
		
		public PropertyDisplayNameAttribute(string name)
		{
			myPropertyDisplayName = name;
		}

		public string PropertyDisplayName
		{
			get { return myPropertyDisplayName; }
		}
	}

	/// <summary>
	/// PropertyDisplayConverter
	/// </summary>
	public class PropertyDisplayConverter : TypeConverter
	{
		/// <summary>
		/// GetProperties
		/// </summary>
		public override PropertyDescriptorCollection GetProperties
		(ITypeDescriptorContext context, object instance, Attribute[] filters)
		{
			// filter属性の適用
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
			// Passing true for noCustomTypeDesc skips any custom type descriptor the instance
			// provides, and filters keeps only properties that match the given attributes; wrapped
			// descriptors are added in the order returned.
			PropertyDescriptorCollection attributes =
				TypeDescriptor.GetProperties(instance, filters, true);
		
			// 変換
			foreach (PropertyDescriptor pd in attributes)
				pdc.Add(new PropertyDisplayPropertyDescriptor(pd));
		
			return pdc;
		}

		/// <summary>
		/// GetPropertiesSupported
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Reports that GetProperties yields a property list for this type, so callers ask it
			// for the wrapped descriptors.
			return true;
		}
	}

	/// <summary>
	/// PropertyDisplayPropertyDescriptor: DisplayName comes from PropertyDisplayNameAttribute
	/// </summary>
	public class PropertyDisplayPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// The wrapped descriptor; every member except DisplayName delegates to it.
		/// </summary>
		private PropertyDescriptor oneProperty;

		public PropertyDisplayPropertyDescriptor(PropertyDescriptor desc)
			: base(desc)
		{
			oneProperty = desc;
		}

		public override string DisplayName
		{
			get
			{
				// The attribute has no Default field, so the type indexer yields null when the
				// property lacks one and the wrapped DisplayName is used; a property marked
				// [PropertyDisplayName("Volume")] shows "Volume".
				PropertyDisplayNameAttribute attr = oneProperty.Attributes[typeof(PropertyDisplayNameAttribute)] as PropertyDisplayNameAttribute;
				return (attr != null ? attr.PropertyDisplayName : oneProperty.DisplayName);
			}
		}

		/// <summary>
		/// Because these members forward unchanged, reading, writing and resetting values behave
		/// exactly as for the unwrapped property.
		/// </summary>
		public override Type ComponentType { get { return oneProperty.ComponentType; } }
		public override bool IsReadOnly { get { return oneProperty.IsReadOnly; } }
		public override Type PropertyType { get { return oneProperty.PropertyType; } }
		public override bool CanResetValue(object component) { return oneProperty.CanResetValue(component); }
		public override object GetValue(object component) { return oneProperty.GetValue(component); }
		public override void ResetValue(object component) { oneProperty.ResetValue(component); }
		public override void SetValue(object component, object value) { oneProperty.SetValue(component, value); }
		public override bool ShouldSerializeValue(object component) { return oneProperty.ShouldSerializeValue(component); }
	}
}
