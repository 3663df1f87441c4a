/*
 * Routes view modifiers to views while the program runs. At start-up it creates every registered
 * modifier once to read which view guids or type names it serves and in which mode, then disposes
 * it. When a view opens, a fresh modifier is created and applied. It is stored against that view
 * and disposed when the view closes. Views already open at start-up are modified at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	[SystemInterface("FenveZa.Elrevia.Customisation.ViewModifiers.ViewModifierManager")]
	[TypeGuid("{8073B0A8-69B5-4A9E-A33C-571B8A80D810}")]
	public class ViewModifierManager : SystemInstanceEventHandlerBase
	{
		protected override SystemInstanceFlags WaitFor
		{
			get { return SystemInstanceFlags.CommandManager; }
		}

		/// <summary>
		/// Both maps store the modifier's type guid and its mode, keyed by view guid or by full
		/// view type name.
		/// </summary>
		Dictionary<Guid, Tuple<Guid, ViewModifyMode>> _viewGuidModifiers = new Dictionary<Guid, Tuple<Guid, ViewModifyMode>>();
		Dictionary<string, Tuple<Guid, ViewModifyMode>> _viewTypeModifiers = new Dictionary<string, Tuple<Guid, ViewModifyMode>>();

		/// <summary>
		/// This tracks the live modifier for each view, so it can be disposed on close.
		/// </summary>
		Dictionary<IView, IViewModifier> _viewModifiersInUse = new Dictionary<IView, IViewModifier>();

		private void Frame_ViewClosed(object sender, ViewEventArgs e)
		{
			if (_viewModifiersInUse.ContainsKey(e.View))
			{
				try
				{
					// The finally block removes the entry even when Dispose throws.
					_viewModifiersInUse[e.View].Dispose();
				}
				finally
				{
					_viewModifiersInUse.Remove(e.View);
				}
			}
		}

		private void Frame_ViewOpened(object sender, ViewEventArgs e)
		{
			ModifyView(e.View, ViewModifyMode.OnCreate, false);
		}

		private void Frame_ViewOpening(object sender, ViewCancelEventArgs e)
		{
			ModifyView(e.View, ViewModifyMode.OnBeforeShow, false);
		}

		private void BuildModifierList()
		{
			var typeGuids = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IViewModifier).FullName, null);
			foreach(var guid in typeGuids)
			{
				// These instances exist only to read their registration. A second modifier for an
				// already mapped guid or type name makes Add throw.
				using(var modifier = CoreHelper.CreateInstanceSafe<IViewModifier>(guid))
				{
					if(modifier?.SupportedViewGuids != null)
					{
						foreach(var viewGuid in modifier.SupportedViewGuids)
						{
							_viewGuidModifiers.Add(viewGuid, new Tuple<Guid, ViewModifyMode>(guid, modifier.ViewModifyMode));
						}
					}
					if(modifier?.SupportedViewTypes != null)
					{
						foreach(var viewType in modifier.SupportedViewTypes)
						{
							_viewTypeModifiers.Add(viewType, new Tuple<Guid, ViewModifyMode>(guid, modifier.ViewModifyMode));
						}
					}
				}
			}
		}

		private TAttribute GetCustomAttribute<TAttribute>(System.Reflection.MemberInfo info)
		{
			return (TAttribute)info.GetCustomAttributes(typeof(TAttribute),false).FirstOrDefault();
		}

		private void ModifyView(IView view, ViewModifyMode mode, bool force)
		{
			try
			{
				if(view == null)
				{ return; }

				IViewModifier modifier = null;
				// A view type without a TypeGuid attribute gives Guid.Empty, which skips straight
				// to the type-name lookup.
				Guid guid = GetCustomAttribute<TypeGuidAttribute>(view.GetType())?.Guid ?? Guid.Empty;
				var viewType = view.GetType().ToString();

				// The | operator binds tighter than &&, so force only overrides the mode check. A
				// match is still required, and a guid match wins over a type-name match.
				if (guid != Guid.Empty && _viewGuidModifiers.ContainsKey(guid) && _viewGuidModifiers[guid].Item2.HasFlag(mode) | force)
				{
					modifier = CoreHelper.CreateInstanceSafe<IViewModifier>(_viewGuidModifiers[guid].Item1);
				}
				else if (_viewTypeModifiers.ContainsKey(viewType) && _viewTypeModifiers[viewType].Item2.HasFlag(mode) | force)
				{
					modifier = CoreHelper.CreateInstanceSafe<IViewModifier>(_viewTypeModifiers[viewType].Item1);
				}

				if (modifier != null)
				{
					// If the view already has a modifier, Add throws, the catch below swallows it,
					// and the new modifier is never applied.
					_viewModifiersInUse.Add(view, modifier);
					modifier.ModifyView(view);
				}

			}
			catch(Exception) { }		
		}

		protected override void OnInitialize()
		{
			BuildModifierList();

			APEnvironment.Frame.ConsiderOccasionalViews = false;
			APEnvironment.Frame.ViewOpening += Frame_ViewOpening;
			APEnvironment.Frame.ViewOpened += Frame_ViewOpened;
			APEnvironment.Frame.ViewClosed += Frame_ViewClosed;

			// Views that opened before these handlers existed get OnCreate with force, so their
			// modifiers run whatever mode they declare.
			foreach(var view in APEnvironment.Frame.GetViews())
			{
				ModifyView(view, ViewModifyMode.OnCreate, true);
			}
		}

	}
}
