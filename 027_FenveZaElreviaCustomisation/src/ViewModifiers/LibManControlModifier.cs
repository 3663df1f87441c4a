/*
 * Replaces every SelectionChanged handler on the library manager's navigation tree with its own.
 * On each selection change, that handler searches every control on the tab pages for private
 * WebBrowser fields. When a browser's text contains a plain script tag, it stops the browser,
 * turns off script error reporting and pumps messages until the browser is idle. It then writes
 * the text back if the body is empty and navigates back. Disposing removes the tree's handlers
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	[TypeGuid("{990A0FBB-43B3-46E3-B5D0-6014E056E0E4}")]
	public class LibManControlModifier : ViewModifierBase
	{
		#region Fields

		private UserControl _contentsControl;
		private Control _contentsControlTree;
		private TabControl _tabControl;

		#endregion

		#region Properties

		public override List<Guid> SupportedViewGuids => new List<Guid>();

		public override List<string> SupportedViewTypes => new List<string>() { "_3S.ElreVia.LibManEditor.LibManControl" };

		public override ViewModifyMode ViewModifyMode => ViewModifyMode.Scope;

		#endregion

		#region Overrides

		public override void ModifyView(IView view)
		{
			// Any reflection failure is swallowed, and the modifier then does nothing more.
			try
			{
				_contentsControl = ReflectionHelper.GetField<UserControl>(view, "_contentsControl", true);

				Control[] controls = ReflectionHelper.GetProperty<Control[]>(_contentsControl, "Panes", true);
				// Pane 0 is the tree and pane 1 the tab control. If pane 1 is not a tab control,
				// this yields null.
				_tabControl = controls[1] as TabControl;
				_contentsControlTree = controls[0];

				// Every existing handler is removed first, so only this modifier's handler runs on
				// selection.
				RemoveEventHandlers(_contentsControlTree, "SelectionChanged");

				MethodInfo eventHandlerMethod = GetType().GetMethod(nameof(OnNavigatorControlSelectionChanged), BindingFlags.Instance | BindingFlags.NonPublic);
				ReflectionHelper.AddEventHandler(_contentsControlTree, this, "SelectionChanged", eventHandlerMethod);
			}
			catch { }
		}

		private void RemoveEventHandlers(object obj, string eventName)
		{
			// The private field holds the key that the control's Events list uses for this event.
			// If it is missing, nothing is removed.
			FieldInfo eventField = obj.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
			if (eventField != null)
			{
				object key = eventField.GetValue(obj);
				EventHandlerList eventHandlers = ReflectionHelper.GetProperty<EventHandlerList>(obj, "Events", true);
				eventHandlers.RemoveHandler(key, eventHandlers[key]);
			}
		}

		private void OnNavigatorControlSelectionChanged(object sender, EventArgs e)
		{
			// Only applying the fix for HTML pages with <script> HTML elements
			foreach (TabPage tab in _tabControl.TabPages)
			{
				foreach (Control c in tab.Controls)
				{
					try
					{
						FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
						foreach (FieldInfo field in fields)
						{
							if (field.FieldType.FullName == "System.Windows.Forms.WebBrowser")
							{
								WebBrowser webBrowser = ReflectionHelper.GetField<WebBrowser>(c, field.Name, true);
								if (webBrowser == null)
								{
									// A null browser ends the whole handler and skips the
									// remaining tabs.
									return;
								}
								if (ContainsScripts(webBrowser.DocumentText))
								{
									webBrowser.Stop();
									webBrowser.ScriptErrorsSuppressed = true;
									// Messages are pumped at least once until the browser is no
									// longer busy.
									do
									{
										Application.DoEvents();
									} while (webBrowser.IsBusy);
									if (webBrowser.Document.Body == null)
									{
										webBrowser.Document.Write(webBrowser.DocumentText);
									}
									webBrowser.GoBack();
								}
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private bool ContainsScripts(string HTMLContent)
		{
			string[] scriptTagsForModification = new string[]
			{
				"<script type=\"text/javascript\">",
				"<script>"
			};
			// Only these exact lowercased tags match; a script tag with other attributes is not
			// detected.
			if (HTMLContent.ToLower().Contains(scriptTagsForModification[0]) || HTMLContent.ToLower().Contains(scriptTagsForModification[1]))
			{
				return true;
			}
			return false;
		}

		protected override void OnDispose(bool disposing)
		{
			if (_contentsControlTree != null)
			{
				RemoveEventHandlers(_contentsControlTree, "SelectionChanged");
			}
		}

		#endregion
	}
}
