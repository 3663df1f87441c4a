/*
 * Remembers each form's size, maximized flag, location and optional extra key/value settings,
 * keyed by Guid, in a static dictionary, and converts that dictionary to and from XML. StoreState
 * captures a form and then asks APEnvironment.OptionsHelper to save the dialog states. The first
 * RestoreState asks it once to load them before applying a stored entry. Forms that implement
 * IDialogStateExtension contribute and receive their own extra settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ELREVIA.ZALDETOR.Connector.Plugin;

namespace _3S.ElreVia.Controls.Common
{
    public static class DialogHelper
    {		
        /// <summary>
        /// Shared by all forms; a later StoreState for the same Guid replaces the earlier entry.
        /// </summary>
        private static Dictionary<Guid, DialogState> s_states = new Dictionary<Guid, DialogState>();
        /// <summary>
        /// Set before the first load runs, so LoadDialogStates is requested at most once, even if
        /// that load throws or calls back into RestoreState.
        /// </summary>
        private static bool _optionsLoaded = false;

        public static void StoreState(Form form, Guid stateGuid)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            DialogState state = new DialogState();
            state.Size = form.Size;
            state.Location = form.Location;
            // Maximized is recorded only for forms that can be maximized, matching RestoreState,
            // which also checks MaximizeBox before maximizing.
            state.Maximized = form.MaximizeBox && form.WindowState == FormWindowState.Maximized;
            IDialogStateExtension ext = form as IDialogStateExtension;
            if (ext != null)
            {
                state.OptAdditionalSettings = ext.GetAdditionalSettings();
            }
            s_states[stateGuid] = state;

            // Saving is requested on every store, after the dictionary already holds the new
            // entry.
            APEnvironment.OptionsHelper.SaveDialogStates();
        }

        public static void RestoreState(Form form, Guid stateGuid)
        {
            RestoreState(form, stateGuid, false);
        }
		
        public static void RestoreStateWithPosition(Form form, Guid stateGuid)
        {
            RestoreState(form, stateGuid, true);
        }


        private static void RestoreState(Form form, Guid stateGuid, bool bWithPosition)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            if (!_optionsLoaded)
            {
                _optionsLoaded = true;
                APEnvironment.OptionsHelper.LoadDialogStates();
            }

            DialogState state;
            // A missing Guid leaves state null, and an entry with zero width and height counts as
            // empty; both leave the form unchanged.
            s_states.TryGetValue(stateGuid, out state);
            if (state == null || state.Size.IsEmpty)
            {
                return;
            }
            try
            {
                // A saved maximized state wins over the saved size, which is only applied when the
                // form is not restored maximized.
                if (form.MaximizeBox && state.Maximized)
                {
                    form.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    form.Size = state.Size;
                }

                // The position is applied only on request, only for non-maximized states, and only
                // if the saved rectangle overlaps a current screen. For example, a form stored at
                // X=3000 with width 800 spans 3000..3800, which misses a single 0..1920 screen, so
                // the form keeps its default start position.
                if (bWithPosition && !state.Maximized && IntersectsAnyVisibleScreen(state.Location, state.Size))
                {
                    // StartPosition must be Manual, or the form ignores the assigned Location when
                    // it is shown.
                    form.StartPosition = FormStartPosition.Manual;
                    form.Location = state.Location;
                }

                IDialogStateExtension ext = form as IDialogStateExtension;
                if (ext != null && state.OptAdditionalSettings != null)
                {
                    ext.SetAdditionalSettings(state.OptAdditionalSettings);
                }
            }
            catch
            {
            }
        }

        private static bool IntersectsAnyVisibleScreen(Point ptLocation, Size size)
        {
            Rectangle rectFormular = new Rectangle(ptLocation, size);
            bool bIntersectsOneScreen = false;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (rectFormular.IntersectsWith(screen.Bounds))
                {
                    bIntersectsOneScreen = true;
                    break;
                }
            }
            return bIntersectsOneScreen;
        }

        public static void SaveStatesToStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // Disposing the XmlTextWriter also closes the underlying stream, so callers cannot
            // write to it afterwards.
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.Default))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("DialogHelper");
                foreach (var state in s_states)
                {
                    writer.WriteStartElement("State");
                    writer.WriteElementString("GUID", state.Key.ToString("B"));
                    writer.WriteElementString("Maximized", state.Value.Maximized.ToString());
                    writer.WriteElementString("Width", state.Value.Size.Width.ToString());
                    writer.WriteElementString("Height", state.Value.Size.Height.ToString());
                    writer.WriteElementString("X", state.Value.Location.X.ToString());
                    writer.WriteElementString("Y", state.Value.Location.Y.ToString());
                    if (state.Value.OptAdditionalSettings != null)
                    {
                        writer.WriteStartElement("AdditionalSettings");
                        foreach (var value in state.Value.OptAdditionalSettings)
                        {
                            // Each settings key becomes an element name, so keys must be valid XML
                            // names; otherwise the writer throws and the save stops.
                            writer.WriteElementString(value.Key, value.Value);
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        public static void LoadStatesFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(stream);
                // The dictionary is cleared only after the XML parsed, so a malformed stream is
                // caught below and leaves the current states untouched.
                s_states.Clear();
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if ((node is XmlElement) && (node as XmlElement).Name == "State")
                    {
                        try
                        {
                            // A bad or missing GUID, Width, Height, X or Y throws here or below,
                            // and the inner catch drops just this entry. Maximized and
                            // AdditionalSettings are optional, and Maximized defaults to false.
                            Guid guid = new Guid((node as XmlElement)["GUID"].InnerXml);
                            DialogState state = new DialogState();
                            XmlElement eMax = (node as XmlElement)["Maximized"];
                            if (eMax != null)
                            {
                                state.Maximized = bool.Parse(eMax.InnerXml);
                            }
                            // Size and Location are fields of a class, so their struct members can
                            // be set in place; if they were properties, these assignments would
                            // not compile.
                            state.Size.Width = int.Parse((node as XmlElement)["Width"].InnerXml);
                            state.Size.Height = int.Parse((node as XmlElement)["Height"].InnerXml);
                            state.Location.X = int.Parse((node as XmlElement)["X"].InnerXml);
                            state.Location.Y = int.Parse((node as XmlElement)["Y"].InnerXml);
                            XmlElement additionalSettings = (node as XmlElement)["AdditionalSettings"];
                            if (additionalSettings != null)
                            {
                                state.OptAdditionalSettings = new Dictionary<string, string>();
                                foreach (var subNode in additionalSettings.ChildNodes)
                                {
                                    XmlElement additionalKey = subNode as XmlElement;
                                    if (additionalKey != null)
                                    {
                                        state.OptAdditionalSettings[additionalKey.Name] = additionalKey.InnerXml;
                                    }
                                }
                            }
                            // Duplicate GUIDs in the stream are allowed, and the last one wins.
                            s_states[guid] = state;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Mutable holder for one dialog's saved state; OptAdditionalSettings stays null when the form
    /// supplied no extra settings.
    /// </summary>
    class DialogState
    {
        public Size Size;
        public Point Location;
        public bool Maximized;
        public Dictionary<string, string> OptAdditionalSettings;
    }
}
