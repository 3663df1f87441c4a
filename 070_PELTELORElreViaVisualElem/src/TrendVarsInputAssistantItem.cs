/*
 * Describes one trend variable as a leaf item of the input assistant. Name and QualifiedName both
 * return the variable name given to the constructor. There are no children, documentation, comment
 * or type. The item always reports itself as selectable and adds itself to IntelliSense lists
 * under its name.
 */
using System;
using System.Drawing;
using System.Collections.Generic;


using _3S.ElreVia.Core;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// An IInputAssistantItem Implementation for the available trendvariables input assistant
    /// </summary>
    public class TrendVarsInputAssistantItem : IInputAssistantItem2
    {
        #region Fields and Constants


        private string _stName = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor, initializes its data with the specified variable name.
        /// </summary>
        public TrendVarsInputAssistantItem(string stVarName)
        {
            _stName = stVarName;
		}
        #endregion

        #region IInputAssistantItem Members

        public string HtmlDocumentation
        {
            get { return null; }
        }

        public System.Drawing.Icon Icon
        {
            get 
			{
				// The icon is fetched from the embedded resource each time the property is read,
				// not cached.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
			}
        }

        public string Name
        {
            get { return _stName; }
        }

        public string QualifiedName
        {
            get { return _stName; }
        }

		public bool Selectable
		{
			get { return true; }
		}

        public string Type
        {
            get { return null; }
        }

	
		/// <summary>
		/// Returns null rather than an empty array, since a variable has no children.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		/// <summary>
		/// The setter does nothing, so the public getter stays true.
		/// </summary>
		bool IInputAssistantItem2.Selectable
		{
			set {  }
		}
		#endregion

        #region IInputAssistantItem2 Members

        public string Comment
        {
            get { return null; }
        }

        /// <summary>
        /// stAccessPath is not used; the item adds itself only when its name is not yet a key, so
        /// the first item with a given name stays in the dictionary.
        /// </summary>
        public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if (!items.ContainsKey(Name))
            {
                items.Add(Name, this);
            }
        }

        #endregion
    }
}
