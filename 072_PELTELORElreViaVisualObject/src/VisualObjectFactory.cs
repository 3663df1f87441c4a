/*
 * Lets the object framework add a visualization: it always creates an empty VisualObject, whether
 * or not batch arguments are given, and asks a fresh VisualObject which parents accept one. It
 * supplies no icons, wizard page, name control or embedded types, and does nothing once the object
 * is created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Adds a visualization below an application ("Add Object", batch mode).</summary>
    [TypeGuid("{0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4}")]
    public sealed class VisualObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Visualization";

        public string Description => "A visualization of the application";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "Visualization";

        public IObject Create() => new VisualObject();

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(VisualObject);

        public Type[] EmbeddedObjectTypes => null;

        /// <summary>
        /// A new VisualObject is built on every call only to answer this question, and the factory
        /// keeps none of them.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject) => new VisualObject().AcceptsParentObject(parentObject);
    }
}
