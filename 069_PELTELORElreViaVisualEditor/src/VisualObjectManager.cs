using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The editor's access to the installed element types: its tool box items and the elements made from them
	/// (written from the editor's calls).
	/// </summary>
	public class VisualObjectManager : IVisualObjectManager
	{
		public static VisualObjectManager Singleton { get; } = new VisualObjectManager();

		/// <summary>
		/// An item for each element type installed for the active profile and each installed HTML5 control; a type that the
		/// target names as not available is left out, and where the target names its available types, only those
		/// (and its additional ones) are offered.
		/// </summary>
		public ToolboxItems GetAvailableToolBoxItems(object editor, bool bAll, Hashtable htAvailable, Hashtable htAdditionalAvailable, Hashtable htNotAvailable,
			Hashtable htInverseAvailable, IVisualInformationService2 visualInformationService, int iPreferedImageSize, bool bIncludeAll)
		{
			var elements = new List<IVisualElementIdentification>();
			var profile = APEnvironment.VisualProfileMgr.ActiveProfile;
			if (profile != null)
				elements.AddRange(VisualElementRepository.InstalledElements(AllRepositoryLocations.Singleton, profile.Name));
			foreach (IRepositoryContent2 content in APEnvironment.VisualProfileMgr.AvailableHtml5Controls)
				elements.AddRange(content.Elements);
			IToolBoxItem[] items = elements
				.Where(e => htNotAvailable == null || !htNotAvailable.ContainsKey(e.TypeName))
				.Where(e => htAvailable == null || htAvailable.Count == 0 || htAvailable.ContainsKey(e.TypeName) || (htAdditionalAvailable != null && htAdditionalAvailable.ContainsKey(e.TypeName)))
				.GroupBy(e => e.TypeName, StringComparer.OrdinalIgnoreCase).Select(g => g.First())
				.Select(e => (IToolBoxItem)new VisualElemToolBoxItem(e))
				.ToArray();
			return new ToolboxItems(items);
		}

		/// <summary>A new element of the item's type, owned by the context's visualization, with the id given.</summary>
		public IVisualElem CreateElementFromToolbox(VisualElemToolBoxItem item, string stVisualizationIdentifier, int nId, IVisualElemEditiorContext context, bool bInitialize,
			IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeys)
		{
			IVisualElem elem = APEnvironment.CreateGenericVisualElem();
			elem.Init(new InitData(item.ElementIdentification.TypeName, item.ElementIdentification.Name, context?.ObjectGuid ?? Guid.Empty, bInitialize));
			if (elem is IVisualElem6 elem6)
				elem6.Id = nId;
			return elem;
		}

		/// <summary>Nothing to clear: this manager keeps no tree builder.</summary>
		public void ClearTreeBuilder()
		{
		}

		/// <summary>Nothing to clear: this manager keeps no images of the visualizations.</summary>
		public void ClearManagedVisualObjectImage(int nProjectHandle, Guid objectGuid)
		{
		}

		/// <summary>An element named by its installed type (the element reads its signature from the repository).</summary>
		internal sealed class InitData : IVisualElemInitData2
		{
			internal InitData(string stTypeName, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault)
			{
				TypeName = stTypeName;
				Identifier = stIdentifier;
				OwningObjectGuid = owningObjectGuid;
				InitByDefault = bInitByDefault;
			}

			public string TypeName { get; }

			public ISignature Signature => null;

			public string Identifier { get; }

			public Guid OwningObjectGuid { get; }

			public bool InitByDefault { get; }

			public ISubElementType SubElementType => null;
		}
	}
}
