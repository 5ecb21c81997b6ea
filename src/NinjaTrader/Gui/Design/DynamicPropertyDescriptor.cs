#region Using declarations
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
#endregion

namespace NinjaTrader.Gui.Design
{
    /// <summary>
    /// Property descriptor that wraps an existing property descriptor and allows to overrule the property name 
	/// </summary> 
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {

        private PropertyDescriptor basePropertyDescriptor;
		internal string displayLabel;
		private GetTrueObjectDelegate objectDelegate;

		/// <summary>
		/// Wraps an existing property descriptor.
		/// </summary> 		
        public DynamicPropertyDescriptor(PropertyDescriptor descriptor): base(descriptor)
        {
            basePropertyDescriptor = descriptor;
            displayLabel = descriptor.Name;
			objectDelegate = null;

			// A DisplayNameAttribute on the wrapped property takes precedence over its code name.
			DisplayNameAttribute displayname = (DisplayNameAttribute)descriptor.Attributes[typeof(DisplayNameAttribute)];
      		if (displayname != null) displayLabel = displayname.Name;
        }
		
		/// <summary>
		/// Wraps an existing property descriptor, resolving the target object through a delegate.
		/// </summary> 
        public DynamicPropertyDescriptor(PropertyDescriptor descriptor, GetTrueObjectDelegate objectDelegate) : base(descriptor)
        {
            basePropertyDescriptor = descriptor;
            displayLabel = descriptor.Name;
            this.objectDelegate = objectDelegate;

			DisplayNameAttribute displayname = (DisplayNameAttribute)descriptor.Attributes[typeof(DisplayNameAttribute)];
      		if (displayname != null) displayLabel = displayname.Name;
        }		

		/// <summary>
		/// Wraps an existing property descriptor with the given display name.
		/// </summary> 
        public DynamicPropertyDescriptor(PropertyDescriptor descriptor, string displayName) : base(descriptor)
        { 
            // The explicit display name is used as given, even if the property has a
            // DisplayNameAttribute.
            basePropertyDescriptor = descriptor;
			this.displayLabel = displayName;
			objectDelegate = null;
        }
		
		/// <summary>
		/// Wraps an existing property descriptor with additional attributes, resolving the target object through a delegate.
		/// </summary> 
        public DynamicPropertyDescriptor(PropertyDescriptor descriptor, GetTrueObjectDelegate objectDelegate, Attribute[] attributes) : base(descriptor, attributes)
        {
            basePropertyDescriptor = descriptor;
			displayLabel = descriptor.Name;
            this.objectDelegate = objectDelegate;

			DisplayNameAttribute displayname = (DisplayNameAttribute)descriptor.Attributes[typeof(DisplayNameAttribute)];
      		if (displayname != null) displayLabel = displayname.Name;
        }

		/// <summary>
		/// Delegates to the wrapped property descriptor.
		/// </summary> 
        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }
		
		/// <summary>
		/// Gets the value from the wrapped property descriptor.
		/// </summary> 
        public override object GetValue(object component)
        {
            // When a delegate is set, the value is read from the object the delegate returns
            // rather than from the component itself.
            return basePropertyDescriptor.GetValue(objectDelegate != null ? objectDelegate(component) : component);
        }
		
		/// <summary>
		/// Delegates to the wrapped property descriptor.
		/// </summary> 
        public override void ResetValue(object component)
        {
            // Reset, CanReset and ShouldSerialize receive the component as is, without going
            // through the delegate. Only GetValue and SetValue redirect.
            basePropertyDescriptor.ResetValue(component);
        }
		
		/// <summary>
		/// Sets the value through the wrapped property descriptor.
		/// </summary> 
        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue((objectDelegate != null ? objectDelegate(component) : component), value);
        }
																		
		/// <summary>
		/// Delegates to the wrapped property descriptor.
		/// </summary> 
        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }
				
		/// <summary>
		/// Component type of the wrapped property descriptor.
		/// </summary> 
        public override Type ComponentType
        {
            get
            {
	            return basePropertyDescriptor.ComponentType;
    		}
        }
				
		/// <summary>
		/// Display name of the property.
		/// </summary> 
       public override string DisplayName
       {
	       get
	       {
		       return displayLabel;
		   }
       }
	   		
		/// <summary>
		/// Read-only state of the wrapped property descriptor.
		/// </summary> 
       public override bool IsReadOnly
       {
	       get
	       {
		       return basePropertyDescriptor.IsReadOnly;
		   }
       }
		
		/// <summary>
		/// Property type of the wrapped property descriptor.
		/// </summary> 
       public override Type PropertyType
       {
	       get
	       {
		        return basePropertyDescriptor.PropertyType;
		   }
       }
    }
}
