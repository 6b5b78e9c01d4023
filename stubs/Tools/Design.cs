// Stands in for the maker's Tools library (Tools.ComponentModel.Design), which is not shipped: only the members the three parts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Tools.ComponentModel.Design
{
    public enum DynamicAttributeType
    {
        Browsable,
        DefaultValue
    }

    /// <summary>
    /// Place of the property in a property grid, lower first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OrderPropertyAttribute : Attribute
    {
        public OrderPropertyAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }

    /// <summary>
    /// The property gets no default value when DynamicAttributeManager takes the defaults of all properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreDefaultValueAttribute : Attribute
    {
        public IgnoreDefaultValueAttribute(bool ignore)
        {
            Ignore = ignore;
        }

        public bool Ignore { get; private set; }
    }

    public interface IDynamicAttributeManager
    {
        DynamicAttributeManager DynamicAttributeManager { get; }
    }

    /// <summary>
    /// Browsable and DefaultValue attributes of an object's properties set at run time. ExpandableObject shows them
    /// in a property grid: a property differing from its default is shown bold.
    /// </summary>
    public class DynamicAttributeManager
    {
        private readonly Dictionary<string, object> browsable = new Dictionary<string, object>();
        private readonly Dictionary<string, object> defaultValues = new Dictionary<string, object>();

        private Dictionary<string, object> Table(DynamicAttributeType type)
        {
            return type == DynamicAttributeType.Browsable ? browsable : defaultValues;
        }

        public void SetAttribute(DynamicAttributeType type, object component, string propertyName, object value)
        {
            Table(type)[propertyName] = value;
        }

        public bool IsAttribute(DynamicAttributeType type, PropertyInfo property)
        {
            return Table(type).ContainsKey(property.Name);
        }

        public object GetAttribute(DynamicAttributeType type, PropertyInfo property)
        {
            object value;
            Table(type).TryGetValue(property.Name, out value);
            return value;
        }

        internal bool TryGetAttribute(DynamicAttributeType type, string propertyName, out object value)
        {
            return Table(type).TryGetValue(propertyName, out value);
        }

        /// <summary>
        /// The current value of the property becomes its default.
        /// </summary>
        public void SetDefaultValueAttribute(string propertyName, object component, PropertyGrid propertyGrid)
        {
            defaultValues[propertyName] = Snapshot(component.GetType().GetProperty(propertyName).GetValue(component, null));
            if (propertyGrid != null) propertyGrid.Refresh();
        }

        /// <summary>
        /// The current values of all properties (but those marked IgnoreDefaultValue) become their defaults.
        /// </summary>
        public void SetDefaultValueAttribute(object component, PropertyGrid propertyGrid)
        {
            foreach (PropertyInfo property in component.GetType().GetProperties())
            {
                IgnoreDefaultValueAttribute ignore = (IgnoreDefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(IgnoreDefaultValueAttribute));
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || (ignore != null && ignore.Ignore)) continue;
                defaultValues[property.Name] = Snapshot(property.GetValue(component, null));
            }
            if (propertyGrid != null) propertyGrid.Refresh();
        }

        public bool AreAllPropertyEqualDefaultValue(object component)
        {
            foreach (PropertyInfo property in component.GetType().GetProperties())
            {
                object defaultValue;
                if (defaultValues.TryGetValue(property.Name, out defaultValue) && !Equals(property.GetValue(component, null), defaultValue))
                    return false;
            }
            return true;
        }

        private static object Snapshot(object value)
        {
            // A collection or settings object is kept as a copy, so later edits in place still differ from it.
            ICloneable cloneable = value as ICloneable;
            return cloneable != null && !(value is string) ? cloneable.Clone() : value;
        }
    }

    /// <summary>
    /// Base of objects edited in a property grid: expandable, properties ordered by OrderPropertyAttribute, and
    /// with the Browsable and DefaultValue attributes of its DynamicAttributeManager when it has one.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ExpandableObject : ICustomTypeDescriptor
    {
        public ExpandableObject()
        {
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            IDynamicAttributeManager owner = this as IDynamicAttributeManager;
            DynamicAttributeManager manager = owner == null ? null : owner.DynamicAttributeManager;
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, true))
            {
                List<Attribute> attrs = pd.Attributes.Cast<Attribute>().ToList();
                object value;
                bool hasDefault = false;
                object defaultValue = null;
                if (manager != null && manager.TryGetAttribute(DynamicAttributeType.Browsable, pd.Name, out value))
                {
                    attrs.RemoveAll(a => a is BrowsableAttribute);
                    attrs.Add(new BrowsableAttribute((bool)value));
                }
                if (manager != null && manager.TryGetAttribute(DynamicAttributeType.DefaultValue, pd.Name, out defaultValue))
                {
                    hasDefault = true;
                    attrs.RemoveAll(a => a is DefaultValueAttribute);
                    attrs.Add(new DefaultValueAttribute(defaultValue));
                }
                DynamicPropertyDescriptor dpd = new DynamicPropertyDescriptor(pd, attrs.ToArray(), hasDefault, defaultValue);
                if (attributes == null || attributes.All(a => dpd.Attributes.Contains(a) || (dpd.Attributes[a.GetType()] == null && a.IsDefaultAttribute())))
                    list.Add(dpd);
            }
            PropertyDescriptor[] sorted = list.OrderBy(p => Order(p)).ToArray();
            // A grid may sort the properties again: by the names kept with the collection (.NET) or by the label
            // (Mono), so each label starts with as many zero-width spaces as there are later order values.
            List<int> orders = sorted.Select(p => Order(p)).Distinct().ToList();
            foreach (DynamicPropertyDescriptor dpd in sorted)
                dpd.prefix = new string('\u200B', orders.Count - 1 - orders.IndexOf(Order(dpd)));
            return new PropertyDescriptorCollection(sorted).Sort(sorted.Select(p => p.Name).ToArray());
        }

        private static int Order(PropertyDescriptor pd)
        {
            OrderPropertyAttribute order = (OrderPropertyAttribute)pd.Attributes[typeof(OrderPropertyAttribute)];
            return order == null ? int.MaxValue : order.Order;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

        private class DynamicPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly bool hasDefault;
            private readonly object defaultValue;
            internal string prefix = "";

            public DynamicPropertyDescriptor(PropertyDescriptor inner, Attribute[] attributes, bool hasDefault, object defaultValue)
                : base(inner.Name, attributes)
            {
                this.inner = inner;
                this.hasDefault = hasDefault;
                this.defaultValue = defaultValue;
            }

            public override string DisplayName { get { return prefix + base.DisplayName; } }
            public override Type ComponentType { get { return inner.ComponentType; } }
            public override bool IsReadOnly { get { return inner.IsReadOnly; } }
            public override Type PropertyType { get { return inner.PropertyType; } }
            public override object GetValue(object component) { return inner.GetValue(component); }
            public override bool CanResetValue(object component) { return hasDefault ? !IsReadOnly && ShouldSerializeValue(component) : inner.CanResetValue(component); }

            public override void ResetValue(object component)
            {
                if (hasDefault)
                    SetValue(component, defaultValue is ICloneable && !(defaultValue is string) ? ((ICloneable)defaultValue).Clone() : defaultValue);
                else
                    inner.ResetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                inner.SetValue(component, value);
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return hasDefault ? !Equals(GetValue(component), defaultValue) : inner.ShouldSerializeValue(component);
            }
        }
    }

    public static class EnumTypeConverter
    {
        /// <summary>
        /// The text of the value's Description attribute, or its name when it has none.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : description.Description;
        }
    }

    /// <summary>
    /// A collection edited by UICollectionEditor: the dialog edits a Copy and hands it back to ControlNewValue.
    /// </summary>
    public interface ICollectionPropertyEditor
    {
        string FormText { get; }
        Icon FormIcon { get; }
        bool IsFormIcon { get; }
        bool CanAddItem { get; }
        bool CanRemoveItem { get; }
        object Copy();
        bool ControlNewValue(object newValue);
        object AddNewItem();
        void DeleteItem(object item);
        void PropertyValueChanged(object o, PropertyValueChangedEventArgs e);
    }

    /// <summary>
    /// Edits an ICollectionPropertyEditor in a modal dialog: the items in a list, the chosen one in a property grid.
    /// </summary>
    public class UICollectionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ICollectionPropertyEditor editor = value as ICollectionPropertyEditor;
            if (editor == null) return value;
            IList copy = (IList)editor.Copy();
            ICollectionPropertyEditor copyEditor = copy as ICollectionPropertyEditor ?? editor;

            using (Form form = new Form())
            {
                ListBox list = new ListBox();
                PropertyGrid grid = new PropertyGrid();
                Button add = new Button(), remove = new Button(), ok = new Button(), cancel = new Button();
                form.Text = editor.FormText;
                if (editor.IsFormIcon) form.Icon = editor.FormIcon;
                form.ClientSize = new Size(560, 400);
                form.FormBorderStyle = FormBorderStyle.Sizable;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowInTaskbar = false;
                list.SetBounds(10, 10, 200, 340);
                list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                grid.SetBounds(220, 10, 330, 340);
                grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                grid.PropertySort = PropertySort.Categorized;
                add.Text = "Pridať";
                add.SetBounds(10, 360, 95, 28);
                remove.Text = "Odstrániť";
                remove.SetBounds(115, 360, 95, 28);
                add.Anchor = remove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                add.Enabled = editor.CanAddItem;
                remove.Enabled = editor.CanRemoveItem;
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(370, 360, 85, 28);
                cancel.Text = "Zrušiť";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(465, 360, 85, 28);
                ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.Controls.AddRange(new Control[] { list, grid, add, remove, ok, cancel });

                Action fill = delegate
                {
                    object selected = list.SelectedItem;
                    list.BeginUpdate();
                    list.Items.Clear();
                    foreach (object item in copy) list.Items.Add(item);
                    list.EndUpdate();
                    list.SelectedItem = selected != null && copy.Contains(selected) ? selected : (copy.Count > 0 ? copy[0] : null);
                    grid.SelectedObject = list.SelectedItem;
                };
                list.SelectedIndexChanged += delegate { grid.SelectedObject = list.SelectedItem; };
                grid.PropertyValueChanged += delegate(object o, PropertyValueChangedEventArgs e)
                {
                    editor.PropertyValueChanged(o, e);
                    if (list.SelectedIndex >= 0) list.Items[list.SelectedIndex] = list.SelectedItem;
                };
                add.Click += delegate
                {
                    object item = copyEditor.AddNewItem();
                    if (item != null && !copy.Contains(item)) copy.Add(item);
                    fill();
                    list.SelectedItem = item;
                };
                remove.Click += delegate
                {
                    object item = list.SelectedItem;
                    if (item == null) return;
                    copyEditor.DeleteItem(item);
                    if (copy.Contains(item)) copy.Remove(item);
                    fill();
                };
                fill();

                IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
                if (result == DialogResult.OK)
                    editor.ControlNewValue(copy);
            }
            return value;
        }
    }
}
