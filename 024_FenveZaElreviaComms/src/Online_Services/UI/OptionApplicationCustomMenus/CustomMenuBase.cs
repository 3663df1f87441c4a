using System;
using System.Collections.Generic;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;


using FenveZa.Elrevia.Plugins.Image;
using FenveZa.Elrevia.Plugins.CustomMenus;
using _3S.ElreVia.Core.Application;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.ElreVia.Comms.Online_Services.UI.OptionApplicationCustomMenus
{
    /// <summary>
    /// Shared logic for the custom download-tag providers. It finds one custom menu of an
    /// application, composes its parameter image and writes it into a data tag node the caller has
    /// already created.
    /// </summary>
    abstract public class CustomMenuBase
    {
        private int _menuNumber;
        private IDataNodeWriter _dataNode;
        private Guid _applicationGuid;

        /// <summary>
        /// Add any CustomMenu/Image to the download - V3.03.00
        /// A CustomMenu will only be added if enabled at M18 & the Custom menu image editor is installed. 
        /// </summary>
        public void AddCustomMenuToTag(int menuNumber, IDataNodeWriter dataNode, Guid applicationGuid, IComplexNodeWriter complexNodeForAddingCustomTag, bool bIsOnlineChange, out bool bFinished)
        {
            // These fields are set on every call before anything else runs, because
            // AddCustomMenuToImage and the log message read them rather than taking parameters.
            _applicationGuid = applicationGuid;
            _dataNode = dataNode;
            _menuNumber = menuNumber;

            // This stays 0 on every early path: application not found, no menu collection, no
            // menu, or no parameters. A zero skips the log line.
            int totalByteSize = 0;

            // If an OnlineChange is being carried out then no need to send tag - all the necessary info is already sent
            if (bIsOnlineChange)
            {
                bFinished = true;
                return;
            }

            // Check that the menu is enabled for this Application.
            // Retrieve the Application Object
            IMetaObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, _applicationGuid);

            // If the application object is missing, nothing is written and the caller is still
            // told the work is finished.
            if (appObj != null)
            {
                // Get the CustomMenu optional object
                List<ICustomMenuCollections> customMenuCollectionsList = new List<ICustomMenuCollections>(ProjectHelper.FindAllObjectsBelow<ICustomMenuCollections>(appObj.Object));

                // Only the first custom menu collection found below the application is used. Any
                // further collections are ignored.
                if (customMenuCollectionsList.Count > 0)
                {
                    ICustomMenu customMenu = customMenuCollectionsList[0].GetMenu(_menuNumber);

                    if (customMenu == null)
                    {
                        bFinished = true;
                        return;
                    }
                    else if (customMenu.MenuType == CustomMenuType.CustomUserMenu && !customMenu.IsModified) // Only download the image is the Custom menu has been edited.
                    {
                        bFinished = true;
                        return;
                    }
                    else if (customMenu.MenuType == CustomMenuType.Extended)  // If Extended customise the generic MCi application settings.
                    {
                        // Although the CustomMenuEditor allows Tuning_Mode to be set in Extended app customisations - this is incorrect so ignore!
                        customMenu.OpenLoop = true;
                        // These flags are overwritten on the menu object itself before the
                        // tuning-mode list is built from them. An Extended menu therefore always
                        // advertises open loop only.
                        customMenu.Regen = false;
                        customMenu.RFC_A = false;
                        customMenu.RFC_S = false;
                    }
                    // Create the RAMUserMenu and NV Parameter tag
                    totalByteSize = AddCustomMenuToImage(customMenu);
                }
            }

            // The byte count comes from the data node after the write, so it is only positive when
            // image bytes were actually written.
            if (totalByteSize > 0)
            {
                LogBuildMessage(string.Format("Added {0} bytes of Custom Menu M{1} to the image.", totalByteSize, _menuNumber), Severity.Information);    
            }
            
            bFinished = true;
        }


        /// <summary>
        /// Static, so all provider instances share it. It is set and then cleared within a single
        /// call, so each call composes its own image.
        /// </summary>
        private static byte[] _data;
        
        private int AddCustomMenuToImage(ICustomMenu customMenu)
        {
            int totalByteSize = 0;
            #region Create RAMUserMenu and NV Parameter tag
            // V3.03.00 Create the RAMUserMenu and NV Parameter tag.
            if (_data == null)
            {
                // Modes are added in a fixed order: open loop, RFC_A, RFC_S, Regen. If none of the
                // flags is set, the list passed to the image is empty.
                List<ushort> tuneModes = new List<ushort>();

                if (customMenu.OpenLoop)
                    tuneModes.Add((ushort)FenveZa.Elrevia.Plugins.Image.TuningMode.OpenLoop);

                if (customMenu.RFC_A)
                    tuneModes.Add((ushort)FenveZa.Elrevia.Plugins.Image.TuningMode.RFC_A);

                if (customMenu.RFC_S)
                    tuneModes.Add((ushort)FenveZa.Elrevia.Plugins.Image.TuningMode.RFC_S);

                if (customMenu.Regen)
                    tuneModes.Add((ushort)FenveZa.Elrevia.Plugins.Image.TuningMode.Regen);

                // A menu with no parameters produces no image. _data stays null, nothing is
                // written and 0 is returned.
                if (customMenu.ParametersList.Count > 0)
                {
                    ICustomisableMenusWithCrc32 customMenus = ComponentManager.Singleton.CreateInstance<ICustomisableMenusWithCrc32>(ObjectGuids.Mcs.CustomisableMenuWithCrc32);

                    if (customMenus == null)
                    {
                        throw new InvalidOperationException("Unable to create a target image object");
                    }


                    // NewCustomMenu(menuNumber, menuType, menuSubType, tunemodelist)
                    // RAMUserMenu = MenuType CustomisedMenu
                    // Attributes - MT_MAX and MT_SD - used to load only those menu objects which are required. 
                    // Used for reducing the amount of memory taken up on the drive by CustomisableMenus.
                    // MT_MAX - For use on MCi drives which want to ability to download CustomMenus without an mpf file.
                    // MT_SD - For use on traditional CommanderSK drives which use the mpf file with its dwMenu55Install to determine whether an image stored on the drive should be reinstalled or not.
                    // Extended - set to MT_MAX
                    // CustomMenuOff = MT_SD, i.e. it will only be needed if used in a mpf file dwMenu55Install.                    

                    MenuSubType smallOrMax;

                    // Extended maps to MT_MAX, an edited user menu to MT_ALL and Off to MT_SD. Any
                    // other menu type falls back to MT_MAX.
                    if (customMenu.MenuType == CustomMenuType.Extended)
                        smallOrMax = MenuSubType.MT_MAX;
                    else if (customMenu.MenuType == CustomMenuType.CustomUserMenu)
                        smallOrMax = MenuSubType.MT_ALL; 
                    else if (customMenu.MenuType == CustomMenuType.Off)
                        smallOrMax = MenuSubType.MT_SD;
                    else
                        smallOrMax = MenuSubType.MT_MAX;
                    
                    IMenuObject menu = customMenus.NewCustomMenu(customMenu.MenuNumber, MenuType.RAMUserMenu, smallOrMax, tuneModes);
                    menu.ApplicationGuid = _applicationGuid;

                    // Each entry in the list becomes one parameter in the RAM user menu. The
                    // dictionary key is not used; the parameter number comes from the value.
                    foreach (KeyValuePair<int,ICustomParameter > parameter in customMenu.ParametersList)
                    {
                        RAMGroup group;
                        switch (parameter.Value.DataType)
                        {
                            case DataTypeOptions.Int16:
                                group = RAMGroup.INT_16;
                                break;
                            case DataTypeOptions.UInt16:
                            case DataTypeOptions.Hex16:
                                group = RAMGroup.UINT_16;
                                break;
                            case DataTypeOptions.Int32:
                            case DataTypeOptions.UInt32:
                                group = RAMGroup.INT_32;
                                break;
                            case DataTypeOptions.Float:
                            case DataTypeOptions.Real:
                                group = RAMGroup.REAL_32;
                                break;
                            // Data types with no listed mapping go into RAMGroup.NONE rather than
                            // failing.
                            default:
                                group = RAMGroup.NONE;
                                break;
                        }

                        RAMType storageType;
                        switch (parameter.Value.StorageType)
                        {
                            case StorageTypeOptions.Volatile:
                                storageType =  RAMType.RAM;
                                break;
                            case StorageTypeOptions.NonVolatile_RAM:
                                storageType = RAMType.NV_RAM;
                                break;
                            case StorageTypeOptions.NonVolatile_FLASH:
                                storageType = RAMType.NV_FLASH;
                                break;
                            // Unlisted storage types are stored as volatile RAM.
                            default:
                                storageType = RAMType.RAM;
                                break;
                        }                        

                        IParameterObject param = menu.NewParameter(parameter.Value.ParameterNumber, group, storageType);
                        param.Signed = parameter.Value.IsSigned;

                        // The data type of Max/Min/Default within the Image changes depending on whether the type is signed or unsigned. 
                        param.Max = parameter.Value.MaxValue.ToString();
                        // Limits and default are passed as text. The image interprets them
                        // according to the Signed flag set above, so Signed must be assigned
                        // first.
                        param.Min = parameter.Value.MinValue.ToString();
                        param.Default = parameter.Value.DefaultValue.ToString();
                        param.Unit = (int)parameter.Value.Unit;
                        param.DecimalPlaces = parameter.Value.DecimalPlaces;
                        param.Caption = parameter.Value.Caption;
                        param.Help = parameter.Value.Help;
                        param.DisplayFormat = (int)parameter.Value.DisplayFormat;
                        if (parameter.Value != null)
                        {
                            param.PseudoReadOnly = parameter.Value.IsPseudoReadOnly;
                            // A pseudo read-only parameter is always made non-writable. Otherwise
                            // Writable keeps whatever NewParameter gave it.
                            if (param.PseudoReadOnly)
                                param.Writable = false;
                        }
                    }
                    
                    // The image is composed once, after all parameters have been added. Parameters
                    // added after this call would not be included.
                    _data = customMenus.ComposeImage();
                }
            }

            // Write the data bytes to the tag node
            if (_data != null)
            {
                _dataNode.Write(_data);
                totalByteSize = _dataNode.Size;
                // Cleared after writing so the next provider call builds its own image instead of
                // reusing this one.
                _data = null;
            }
            #endregion

            return totalByteSize;                       
            
        }
       
        protected bool IsMCiApplication(Guid applicationGuid)
        {
            IObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object;
            // True only when the object is an ICTApplication whose type is MCIImage.
            if ((appObj is ICTApplication) && ((appObj as ICTApplication).ApplicationType == CTProgramImageType.MCIImage))
                return true;
            else
                return false;
        }

        /// <summary>
        /// LogBuildMessage
        /// </summary>
        internal void LogBuildMessage(string text, Severity severity)
        {
            ICTMessage mess = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            // Each message is prefixed with the local time, e.g. "<time> : Added 120 bytes of
            // Custom Menu M18 to the image."
            mess.Text = string.Format("{0} : {1}", DateTime.Now, text);
            mess.Severity = severity;
            // Logged in the compiler message category, so it appears alongside the build output.
            SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), mess);
            
        }
    }

  
}
