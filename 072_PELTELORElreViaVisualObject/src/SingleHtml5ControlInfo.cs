/*
 * Persistent object holding one HTML5 control type name, which is set through the constructor or
 * through the TypeName property.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	[_3S.ElreVia.Core.Components.TypeGuid("{8B3826C6-6C38-486A-B6F4-E2E5F4234819}"), StorageVersion("3.5.14.0")]
	public class SingleHtml5ControlInfo : GenericObject2, ISingleHtml5ControlInfo
	{
		/// <summary>
		/// Serialized under the name TypeName.
		/// </summary>
		[DefaultSerialization("TypeName"), StorageVersion("3.5.14.0"), DefaultDuplication(DuplicationMethod.Reference)]
		private string _TypeName;


		#region ctors
		public SingleHtml5ControlInfo()
		{
		}

		public SingleHtml5ControlInfo(string sTypeName)
		{
			TypeName =sTypeName;
		}
		#endregion

		#region Accessor
		public string TypeName
		{
			get { return _TypeName; }
			set { _TypeName = value; }
		}



		#endregion
	}
}
