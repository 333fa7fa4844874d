/*
 * Builds the property lists a property grid shows for LabelDesign and LabelElement. Each provider
 * hands descriptor requests to a custom type descriptor layered over the provider captured from
 * TypeDescriptor for the type. The descriptor's GetProperties drops properties by their Category
 * string and then re-adds chosen ones by property name, wrapped in OrderedPropertyDescriptor. That
 * wrapper forwards every value operation to the original property and changes only the display
 * name. Numeric prefixes such as "1. " keep the re-added properties in the intended order when the
 * grid sorts by name. For elements, the element's Type string also decides whether the barcode and
 * QR code categories appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DalmeRio.UI.Modules.LabelDesign
{
    /// <summary>
    /// 自定义LabelElement类型提供程序
    /// </summary>
    public class LabelElementTypeProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Captured once per type in the static initializer; base(_defaultProvider) also makes it
        /// the parent provider for any members not overridden here.
        /// </summary>
        private static readonly TypeDescriptionProvider _defaultProvider =
            TypeDescriptor.GetProvider(typeof(LabelElement));

        public LabelElementTypeProvider() : base(_defaultProvider) { }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // instance is cast with as, so a null instance or a different type yields a null
            // element, and the descriptor then hides both the 条码设置 and 二维码设置 categories.
            return new LabelElementCustomTypeDescriptor(
                _defaultProvider.GetTypeDescriptor(objectType, instance),
                instance as LabelElement);
        }
    }

    /// <summary>
    /// 自定义LabelDesign类型提供程序
    /// </summary>
    public class LabelDesignTypeProvider : TypeDescriptionProvider
    {
        private static readonly TypeDescriptionProvider _defaultProvider =
            TypeDescriptor.GetProvider(typeof(LabelDesign));

        public LabelDesignTypeProvider() : base(_defaultProvider) { }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // No instance is passed on, because the LabelDesign filtering is the same for every
            // design.
            return new LabelDesignCustomTypeDescriptor(
                _defaultProvider.GetTypeDescriptor(objectType, instance));
        }
    }

    /// <summary>
    /// 为PropertyGrid指定属性显示名称的包装PropertyDescriptor
    /// </summary>
    public class OrderedPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _originalProperty;
        private readonly string _displayName;

        /// <summary>
        /// base(originalProperty) copies the name and attributes, so Category, Description and the
        /// TypeConverter of the original are kept and only DisplayName changes.
        /// </summary>
        public OrderedPropertyDescriptor(PropertyDescriptor originalProperty, string displayName)
            : base(originalProperty)
        {
            _originalProperty = originalProperty;
            _displayName = displayName;
        }

        public override bool CanResetValue(object component)
        {
            return _originalProperty.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return _originalProperty.ComponentType; }
        }

        /// <summary>
        /// Get and set are forwarded, so the rounding in the LabelDesign setters still applies to
        /// grid edits.
        /// </summary>
        public override object GetValue(object component)
        {
            return _originalProperty.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return _originalProperty.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _originalProperty.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            _originalProperty.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            _originalProperty.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _originalProperty.ShouldSerializeValue(component);
        }

        /// <summary>
        /// This is the only member whose result differs from the wrapped property.
        /// </summary>
        public override string DisplayName
        {
            get { return _displayName; }
        }
    }

    /// <summary>
    /// 自定义LabelDesign类型描述符
    /// </summary>
    public class LabelDesignCustomTypeDescriptor : CustomTypeDescriptor
    {
        public LabelDesignCustomTypeDescriptor(ICustomTypeDescriptor parent)
            : base(parent)
        {
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Everything outside the size and layout categories is kept in base order, then the six
        /// layout properties are appended, then the three size properties.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var baseProps = base.GetProperties(attributes);
            var filteredProps = new List<PropertyDescriptor>();

            // 过滤掉「标签尺寸」和「标签布局」分类
            foreach (PropertyDescriptor prop in baseProps)
            {
                // The comparison uses the literal category strings from the CategoryAttribute
                // values, so renaming a category on LabelDesign stops it from being filtered here.
                if (prop.Category != "标签尺寸" && prop.Category != "标签布局")
                {
                    filteredProps.Add(prop);
                }
            }

            // ========================================================
            // 标签布局属性（Category: 标签布局，编号 1-6）
            // ========================================================
            var lrProp = baseProps.Find("LayoutRows", false);
            // Find is case-sensitive when its second argument is false. If a property is renamed,
            // Find returns null and the property silently disappears from the grid, because its
            // category was already filtered out above.
            if (lrProp != null) filteredProps.Add(new OrderedPropertyDescriptor(lrProp, "1. 行数"));

            var lcProp = baseProps.Find("LayoutColumns", false);
            if (lcProp != null) filteredProps.Add(new OrderedPropertyDescriptor(lcProp, "2. 列数"));

            var rsProp = baseProps.Find("LabelRowSpacing", false);
            if (rsProp != null) filteredProps.Add(new OrderedPropertyDescriptor(rsProp, "3. 标签行距"));

            var csProp = baseProps.Find("LabelColumnSpacing", false);
            if (csProp != null) filteredProps.Add(new OrderedPropertyDescriptor(csProp, "4. 标签列距"));

            var loProp = baseProps.Find("PrintLeftOffset", false);
            if (loProp != null) filteredProps.Add(new OrderedPropertyDescriptor(loProp, "5. 左偏移"));

            var toProp = baseProps.Find("PrintTopOffset", false);
            if (toProp != null) filteredProps.Add(new OrderedPropertyDescriptor(toProp, "6. 上偏移"));

            // ========================================================
            // 标签尺寸属性（Category: 标签尺寸，编号 1-3）
            // ========================================================
            var wProp = baseProps.Find("Width", false);
            // Example: Width carries the 标签尺寸 category, so the loop drops it, and it returns here
            // displayed as "1. 宽度" with the same value and converter.
            if (wProp != null) filteredProps.Add(new OrderedPropertyDescriptor(wProp, "1. 宽度"));

            var hProp = baseProps.Find("Height", false);
            if (hProp != null) filteredProps.Add(new OrderedPropertyDescriptor(hProp, "2. 高度"));

            var pProp = baseProps.Find("Padding", false);
            if (pProp != null) filteredProps.Add(new OrderedPropertyDescriptor(pProp, "3. 内边距"));

            return new PropertyDescriptorCollection(filteredProps.ToArray());
        }
    }

    /// <summary>
    /// 自定义LabelElement类型描述符
    /// </summary>
    public class LabelElementCustomTypeDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// The element is captured when the descriptor is created, but its Type is read only when
        /// GetProperties runs, so after a Type change the grid shows the new category set only once
        /// it asks for properties again.
        /// </summary>
        private LabelElement _element;

        public LabelElementCustomTypeDescriptor(ICustomTypeDescriptor parent, LabelElement element)
            : base(parent)
        {
            _element = element;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Position and size properties are dropped and re-added at the end. Barcode and QR code
        /// categories are kept only for certain Type strings, and every other category passes
        /// through for any element.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var baseProps = base.GetProperties(attributes);
            var filteredProps = new List<PropertyDescriptor>();

            // 过滤掉「元素位置」和「元素尺寸」分类，以及条码/二维码特定设置
            foreach (PropertyDescriptor prop in baseProps)
            {
                // X, Y, Width and Height are excluded here and appended below by name.
                if (prop.Category != "元素位置" && prop.Category != "元素尺寸")
                {
                    if (prop.Category == "条码设置")
                    {
                        // 条码元素隐藏"文字大小"属性
                        if (prop.DisplayName != "文字大小" && _element != null && (_element.Type == "商品条码" || _element.Type == "店内编码"))
                        {
                            // Example: an element of Type 二维码 loses the whole 条码设置 category, while
                            // a 商品条码 element keeps it except for the 文字大小 entry.
                            filteredProps.Add(prop);
                        }
                    }
                    else if (prop.Category == "二维码设置")
                    {
                        // The 二维码设置 category is shown for QR code elements and for the two
                        // barcode kinds, whose barcode type may be QRCode. With a null element it
                        // is hidden.
                        if (_element != null && (_element.Type == "商品条码" || _element.Type == "店内编码" || _element.Type == "二维码"))
                        {
                            filteredProps.Add(prop);
                        }
                    }
                    else
                    {
                        // Categories other than these four are shown for every element type,
                        // including a null element.
                        filteredProps.Add(prop);
                    }
                }
            }

            // ========================================================
            // 处理「元素尺寸」分类（1, 2），统一使用 "OrderedPropertyDescriptor"
            // ========================================================
            var wProp = baseProps.Find("Width", false);
            // Width and Height are re-added for every element type; a missing property is skipped
            // through the null check.
            if (wProp != null) filteredProps.Add(new OrderedPropertyDescriptor(wProp, "1. 宽度"));

            var hProp = baseProps.Find("Height", false);
            if (hProp != null) filteredProps.Add(new OrderedPropertyDescriptor(hProp, "2. 高度"));

            // ========================================================
            // 处理「元素位置」分类，统一使用 "OrderedPropertyDescriptor"
            // ========================================================
            var xProp = baseProps.Find("X", false);
            // X and Y get unnumbered names, so they sort by their own text within their category.
            if (xProp != null) filteredProps.Add(new OrderedPropertyDescriptor(xProp, "X坐标"));

            var yProp = baseProps.Find("Y", false);
            if (yProp != null) filteredProps.Add(new OrderedPropertyDescriptor(yProp, "Y坐标"));

            // The returned collection holds the kept originals followed by the wrappers, and the
            // grid regroups them by Category.
            return new PropertyDescriptorCollection(filteredProps.ToArray());
        }
    }
}
