// Stand-in for the host platform: an element of a visualization.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem
    {
        string TypeName { get; }

        string InstanceName { get; set; }

        Guid Identification { get; set; }
        /// <summary>The element's value at the path; null where it has none.</summary>
        IVisualElemMember GetVisualElemMember(string stPath);
        /// <summary>The object (the visualization) the element belongs to.</summary>
        Guid OwningObjectGuid { get; set; }

        IInputConfiguration InputConfiguration { get; }

        /// <summary>The name of the element's kind (e.g. Rectangle, Table), as the element repository shows it.</summary>
        string ElementName { get; }

        /// <summary>The element's static text.</summary>
        string Text { get; }

        /// <summary>The element's description with its values.</summary>
        ITypeNodeTree DescriptionTree { get; }

        /// <summary>The element's rectangle (as first drawn, or as it is now; normalized: a positive width and height).</summary>
        void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize);

        /// <summary>Makes the element one of the type and name the init data give.</summary>
        void Init(IVisualElemInitData initData);

        /// <summary>The element shows other visualizations (a frame).</summary>
        bool IsFrame { get; }

        /// <summary>What a frame element shows (null for an element that is no frame).</summary>
        IVisualFrameInfo FrameInformation { get; }

        /// <summary>The element is selected in the editor.</summary>
        bool Selected { get; set; }
        /// <summary>The element changed (painted again, moved).</summary>
        event VisualElementChangedHandler ElementChanged;
        /// <summary>The point being modified (a handle) and where it was when the modification began.</summary>
        void GetModifyPoint(ref int nModifyPoint, ref System.Drawing.Point pElemPoint);
        /// <summary>The property node of an object of the element (its name, an input action…); null where none.</summary>
        object GetPropertyNodeAsObject(object obj);
        /// <summary>The root of the element's property tree.</summary>
        object GetPropertyRootNode();
        bool HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y);
        bool HandleMouseOnCreate(System.Windows.Forms.Control control, MessageType mtType, int x, int y);
        void Offset(int xOffset, int yOffset);
        void SetRect(int x, int y, int width, int height);
        /// <summary>Takes over the changes of the element's values (after an edit).</summary>
        void UpdateChanges();

        /// <summary>Moves one of the element's modify points (a handle) by the offset, as the action says.</summary>
        void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, System.Drawing.Point pElemPoint, ModifyPointAction modifyPointAction);

        /// <summary>Brings what the element derives from its values up to date (its region, its content…), as the flags say.</summary>
        void Update(VisualUpdateFlags flags);

        /// <summary>The element's rectangle as it is now, normalized; pattern: as first drawn.</summary>
        void GetRect(ref System.Drawing.Rectangle rect, bool pattern = false);

        /// <summary>Sets the values that the property nodes of the element's property tree show; the values they showed before.</summary>
        System.Collections.ArrayList PropertiesChanged(_3S.ElreVia.PropertyView.IPropertyViewNode[] nodes, System.Collections.ArrayList values);
    }
}
