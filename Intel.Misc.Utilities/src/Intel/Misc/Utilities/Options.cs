/*
 * Lets a caller build a property set at run time and expose it through ICustomTypeDescriptor, so a
 * component such as a property grid sees the added entries as if they were real properties.
 * AddProperty wraps each value in a GenericPropertyDescriptor, which carries the display
 * attributes and stores the value itself, and the indexer reads and writes those descriptors by
 * name. Every ICustomTypeDescriptor member except GetProperties and GetPropertyOwner defers to
 * TypeDescriptor's default handling of this instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Linq;

namespace Intel.Misc.Utilities
{
    public sealed class Options : ICustomTypeDescriptor
    {
        /// <summary>
        /// Holds every added property. The descriptors themselves keep the values, so this
        /// collection is the whole state of the object.
        /// </summary>
        private PropertyDescriptorCollection propDescriptors = new PropertyDescriptorCollection(null);

        /// <summary>
        /// Each optional argument becomes an attribute only when it is non-null. The default value
        /// is also the starting value and the value ResetValue restores.
        /// </summary>
        public void AddProperty<T>(string propName, T defaultValue,
            string categoryName, string displayName, string description,
            Type typeEditor = null, Type typeConverter = null)
        {
            var attrLst = new List<Attribute>();
            attrLst.Add(new DefaultValueAttribute(defaultValue));
            if (displayName != null)
            {
                attrLst.Add(new DisplayNameAttribute(displayName));
            }
            if (description != null)
            {
                attrLst.Add(new DescriptionAttribute(description));
            }
            if (categoryName != null)
            {
                attrLst.Add(new CategoryAttribute(categoryName));
            }
            if (typeEditor != null)
            {
                attrLst.Add(new EditorAttribute(typeEditor, typeof(UITypeEditor)));
            }
            if (typeConverter != null)
            {
                attrLst.Add(new TypeConverterAttribute(typeConverter));
            }

            propDescriptors.Add(new GenericPropertyDescriptor<T>(propName, defaultValue, attrLst.ToArray()));
        }

        public void RemoveProperty(string propertyName)
        {
            // Find ignores case, so "Level" and "level" name the same entry; an unknown name is
            // ignored.
            var propertyDescriptor = propDescriptors.Find(propertyName, true);
            if (propertyDescriptor != null)
            {
                propDescriptors.Remove(propertyDescriptor);
            }
        }

        /// <summary>
        /// Reading an unknown name yields null and writing one does nothing, since both helpers
        /// skip a failed lookup.
        /// </summary>
        public object this[string propertyName]
        {
            get { return this.GetPropertyValue(propertyName); }
            set { this.SetPropertyValue(propertyName, value); }
        }

        private object GetPropertyValue(string propertyName)
        {
            var propertyDescriptor = propDescriptors.Find(propertyName, true);
            if (propertyDescriptor != null)
            {
                return propertyDescriptor.GetValue(null);
            }
            return null;
        }

        private void SetPropertyValue(string propertyName, Object value)
        {
            var propertyDescriptor = propDescriptors.Find(propertyName, true);
            if (propertyDescriptor != null)
            {
                // The component argument is ignored by GenericPropertyDescriptor, so null is
                // passed. A value of the wrong type throws InvalidCastException from its SetValue
                // cast.
                propertyDescriptor.SetValue(null, value);
            }
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// The attribute filter is ignored: every added descriptor is returned for any request.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return propDescriptors;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
    }

    /// <summary>
    /// Keeps one property's value inside the descriptor itself and ignores the component passed to
    /// each call, so each descriptor holds exactly one value.
    /// </summary>
    public class GenericPropertyDescriptor<T> : PropertyDescriptor
    {
        private T _value;
        private T _defValue;

        /// <summary>
        /// This constructor leaves both the value and the default at default(T).
        /// </summary>
        public GenericPropertyDescriptor(string name, Attribute[] attributes) : base(name, attributes)
        {
        }

        public GenericPropertyDescriptor(string name, T value, Attribute[] attributes) : base(name, attributes)
        {
            _value = value;
            _defValue = value;
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <summary>
        /// Reports the descriptor's own type as the component type rather than Options.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(GenericPropertyDescriptor<T>); }
        }

        public override object GetValue(object component)
        {
            return _value;
        }

        public override bool IsReadOnly
        {
            // True when the attribute array holds a ReadOnlyAttribute. AddProperty adds none, so
            // the properties it creates are writable.
            get { return Array.Exists(AttributeArray, (attr) => (attr as ReadOnlyAttribute) != null); }
        }

        public override Type PropertyType
        {
            get { return typeof(T); }
        }

        public override void ResetValue(object component)
        {
            _value = _defValue;
        }

        public override void SetValue(object component, object value)
        {
            _value = (T)value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Serialization is suggested only when the value differs from the one given at
            // construction, and a null value never serializes. Example: default 3 and value set to
            // 5 gives true; after ResetValue it gives false.
            if (_value == null)
            {
                return false;
            }

            return !_value.Equals(_defValue);
        }
    }
}
