/*
 * Keeps the I/O mapping, drive IDs and input checks of motion drive and encoder connectors in a
 * device tree up to date, and fills the editor's mapping grids. Event handlers registered in
 * OnAllSystemInstancesAvailable drive the automatic path: before a compile the mapping of the
 * compiled application's device is rebuilt inside one undo step, and a newly added drive device
 * gets its mapping refreshed and a drive ID one above the highest in use. Mapping works on
 * numbered parameter blocks: a count parameter at a base ID, with entry i at base + 10*i. Each
 * entry's address and type come from EtherCAT, CANopen or Sercos channel lists and are then turned
 * into byte offset, bit offset, bit length and an ADR pointer. The device buffer created at
 * initialization is shared state read by GetAllSoftMotionDevices and SetDriveId, so those need
 * that initialization to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.MessageStorage;
using _3S.ElreVia.Online;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.IEC;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// One object serves all four editor interface versions, so a caller holding any of them
    /// reaches the same state. The event-driven behaviour only exists once
    /// OnAllSystemInstancesAvailable has been called through ISystemInstanceRequiresInitialization.
    /// </summary>
    [TypeGuid("{C3D82A8D-DB08-49bc-8EDB-B2381E391579}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorSoftMotion.IStaticSoftMotionEditor2")]
    public class StaticSoftMotionEditor : IStaticSoftMotionEditor4, IStaticSoftMotionEditor3, IStaticSoftMotionEditor2, IStaticSoftMotionEditor, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Drive module types of the SM family. IsSMDriveModuleType tests against this list, and so
        /// does GetAllSoftMotionDevices through IsSMDriveConnector. SM_DRIVE_LOGIC is a member
        /// here, but ValuesCorrect validates it with its own logic page instead of the basic page.
        /// </summary>
        readonly private static IList<int> s_sm_drive_moduletypes = Fun.Tuple(
            SMConstants.SM_DRIVE_GENERAL,
            SMConstants.SM_DRIVE_POSCONTROL,
            SMConstants.SM_DRIVE_CAN,
            SMConstants.SM_DRIVE_ETHERCAT,
            SMConstants.SM_DRIVE_SERCOSIII,
            SMConstants.SM_DRIVE_SPECIFIC,
            SMConstants.SM_DRIVE_LOGIC
        );
        /// <summary>
        /// Encoder module types. They join the drive lists below so that encoders also get drive
        /// IDs and mapping addresses.
        /// </summary>
        readonly private static IList<int> s_sm_encoder_moduletypes = Fun.Tuple(
            SMConstants.SM_ENCODER,
            SMConstants.SM_ENCODER_FIX,
            SMConstants.SM_ENCODER_CAN,
            SMConstants.SM_ENCODER_ETHERCAT
        );
        /// <summary>
        /// SML drive module types are kept in their own list, so IsSMDriveModuleType does not match
        /// them and IsSMLDriveModuleType can test them separately.
        /// </summary>
        readonly private static IList<int> s_sml_drive_moduletypes = Fun.Tuple(
            SMConstants.SML_DRIVE_CAN,
            SMConstants.SML_DRIVE_ETHERCAT
        );
        /// <summary>
        /// Drive types of both families, used only to build the combined list below.
        /// </summary>
        readonly private static IEnumerable<int> s_all_drive_moduletypes = Fun.Join(
            s_sm_drive_moduletypes,
            s_sml_drive_moduletypes
        );
        /// <summary>
        /// Union of every drive and encoder module type. IsSMDevice, OnObjectAdded, GetDriveId,
        /// SetDriveId and UpdateMapping use it to decide which controller connectors carry drive-ID
        /// and mapping parameters. It is public, so other code can test against the same set.
        /// </summary>
        readonly public static IEnumerable<int> s_all_drive_encoder_moduletypes = Fun.Join(
            s_all_drive_moduletypes,
            s_sm_encoder_moduletypes
        );
        /// <summary>
        /// SM drive and encoder types without the SML drives.
        /// </summary>
        readonly private static IEnumerable<int> s_sm_drive_encoder_moduletypes = Fun.Join(
            s_sm_drive_moduletypes,
            s_sm_encoder_moduletypes
        );

        #region ISystemInstanceRequiresInitialization Members
        /// <summary>
        /// Device buffer filtered by IsSMDevice. It stays null until OnAllSystemInstancesAvailable
        /// runs, and GetAllSoftMotionDevices and SetDriveId enumerate its DeviceGuids, so both
        /// depend on that call having happened.
        /// </summary>
        IDeviceManagerBuffer _dmbSM;
        /// <summary>
        /// Initialization hook that wires this instance into the environment. From then on,
        /// compiles and object additions trigger mapping updates, and the device buffer tracks
        /// every device that has a drive or encoder controller connector.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(_ehBeforeCompile);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(this.OnObjectAdded);
            // IsSMDevice is passed as the buffer's filter, so membership is decided per device by
            // its controller connectors and not by its device type.
            _dmbSM = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsSMDevice);
        }

        /// <summary>
        /// Runs before each compile. First the mapping of the compiled application's device is
        /// updated, then the language model for an online-configuration application is rebuilt, and
        /// finally the compile checks run. The mapping has to come first so that the checks see the
        /// freshly written address, offset and length parameters.
        /// </summary>
        private void _ehBeforeCompile(object sender, CompileEventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // Without a primary project there is nothing to update, and the compile checks are
            // skipped as well.
            if (project == null)
            {
                return;
            }

            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
            try
            {
                // Every parameter write made by UpdateMapping is grouped into one compound undo
                // action, so a user undo reverts the whole automatic remapping at once instead of
                // one write at a time.
                undoManager.BeginCompoundAction("SoftMotionDevice UpdateMapping");
                UpdateMapping(e.ApplicationGuid); // application guid is device guid from project or application object from single device project
            }
            finally
            {
                // The compound action is closed in finally, so an exception in UpdateMapping does
                // not leave the undo manager inside an open group.
                undoManager.EndCompoundAction();
            }

            // This step runs outside the undo group because it changes the language model, not
            // device parameters.
            UpdateLanguageModelForOnlineConfigMode(e.ApplicationGuid);

            // self checks for compile errors
            CompileChecks.Check(project.Handle, e);
        }
        /// <summary>
        /// Lazily yields the GUIDs of buffered devices that share the application's topmost
        /// ancestor object and have a controller connector of an SM drive type. Encoder-only
        /// devices and SML drives are not yielded. Because this is an iterator, the buffer and the
        /// objects are read only when the caller enumerates the result.
        /// </summary>
        private IEnumerable<Guid> GetAllSoftMotionDevices(Guid gdApp, int hProject)
        {
            IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, gdApp);
            // GetHostStub climbs to the root of the object tree, so "same host" means two objects
            // have the same root ancestor, however deep each sits.
            IMetaObjectStub mosHost = GetHostStub(hProject, appStub.ObjectGuid);

            if (mosHost.ObjectGuid != Guid.Empty)
            {
                foreach (Guid gdDriveDevice in _dmbSM.DeviceGuids)
                {
                    IMetaObjectStub mosDev = GetHostStub(hProject, gdDriveDevice);

                    // The null-conditional covers a buffered GUID whose object no longer exists:
                    // GetHostStub then returns null, the comparison is false and the device is
                    // skipped.
                    if (mosDev?.ObjectGuid == mosHost.ObjectGuid)
                    {
                        IDeviceObject3 devObj = APEnvironment.ObjectMgr.GetObjectToRead(hProject, gdDriveDevice)?.Object as IDeviceObject3;
                        // Only controller-role connectors count, which is the role in which the
                        // drive parameters sit on these devices.
                        if (devObj != null && devObj.Connectors.OfType<IConnector>().Any(con => IsSMDriveConnector(con)))
                        {
                            yield return gdDriveDevice;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the language model only for a hidden application object whose name contains the
        /// online-configuration marker. Every other application is left untouched. It collects the
        /// SM drive devices under the same root and hands them to Commissioning together with the
        /// root GUID.
        /// </summary>
        private void UpdateLanguageModelForOnlineConfigMode(Guid gdApp)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, gdApp))
                {
                    IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gdApp);

                    // The object type is compared by its short name string, so a type with the
                    // same name in another namespace would also match.
                    if (appStub.ObjectType.Name.Equals("HiddenApplicationObject"))
                    {
                        if (appStub.Name.Contains(SMConstants.HIDDENONLINECONFIGAPPLICATION))
                        {
                            IEnumerable<Guid> gdDriveDevices = GetAllSoftMotionDevices(gdApp, project.Handle);
                            IMetaObjectStub mosHost = GetHostStub(project.Handle, gdApp);
                          
                            // The old model is removed before the new one is put, so repeated
                            // compiles replace the generated code instead of adding it a second
                            // time.
                            Commissioning.RemoveLanguageModel(project.Handle, gdApp);
                            Commissioning.PutLanguageModel(gdApp, mosHost.ObjectGuid, gdDriveDevices, project.Handle);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// True only for controller-role connectors whose module type is in the SM drive list; SML
        /// drives and encoders give false.
        /// </summary>
        bool IsSMDriveConnector(IConnector con)
        {
            return
                con.ConnectorRole == ConnectorRole.Controller &&
                IsSMDriveModuleType(con.ModuleType);
        }
        /// <summary>
        /// Filter for the device buffer. A device qualifies as soon as any drive or encoder module
        /// type, SML drives included, has at least one controller connector on it. The loop returns
        /// on the first hit, so it checks at most one type per match.
        /// </summary>
        bool IsSMDevice(IDeviceManagerInfo deviceInfo)
        {
            foreach (int moduleType in s_all_drive_encoder_moduletypes)
            {
                if (deviceInfo.FindConnectors(moduleType, ConnectorRole.Controller).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Handles an object added to a project. When the object is a device with a drive or
        /// encoder controller connector, the handler rebuilds that connector's mapping and assigns
        /// the next free drive ID. Other objects are ignored.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Checking the type on the cheap metadata stub first avoids loading the full object
            // for anything that is not a device.
            if (typeof(IDeviceObject3).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                if (metaObject != null)
                {
                    foreach (IConnector con in ((IDeviceObject3)metaObject.Object).Connectors)
                    {
                        IConnector5 con5 = con as IConnector5;
                        // IConnector5 is required because both UpdateMapping and SetDriveId need
                        // CreateModuleIterator, which this handler only calls on that interface.
                        if (con5 != null && con5.ConnectorRole == ConnectorRole.Controller && s_all_drive_encoder_moduletypes.Exists(t => t == con.ModuleType))
                        {
                            UpdateMapping(con5);
                            SetDriveId(con5, e.ProjectHandle, e.ObjectGuid);
                            // Only the first matching connector is handled. The iterator it opens
                            // walks that connector's whole subtree, so further connectors of the
                            // same device reached from it are covered there.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null device counts as invalid. Otherwise the device's whole module tree is validated
        /// through the iterator overload.
        /// </summary>
        public bool ValuesCorrect(IDeviceObject3 doPlc)
        {
            if (doPlc == null)
            {
                return false;
            }

            IIoModuleIterator iterator = doPlc.CreateModuleIterator();
            return ValuesCorrect(iterator);
        }

        /// <summary>
        /// Walks every connector below the iterator and applies page-specific checks by module
        /// type; the result is true only if all checks pass. Module types in no list, such as the
        /// SML drives and the encoders, pass unchecked.
        /// </summary>
        public bool ValuesCorrect(IIoModuleIterator iterator)
        {
            // Types that get the basic-page checks: every SM drive type except SM_DRIVE_LOGIC,
            // which is checked by LogicPage_InputsCorrect instead.
            int[] SM_ADDITIONAL_PARAMETERS_MODULETYPES = {
                SMConstants.SM_DRIVE_GENERAL,
                SMConstants.SM_DRIVE_POSCONTROL, 
                SMConstants.SM_DRIVE_CAN, 
                SMConstants.SM_DRIVE_ETHERCAT,
                SMConstants.SM_DRIVE_SERCOSIII, 
                SMConstants.SM_DRIVE_SPECIFIC
            };
            // Types that get the scaling checks: the basic-page list without SM_DRIVE_GENERAL.
            int[] SM_SCALINGMAPPING_MODULETYPES = {
                SMConstants.SM_DRIVE_POSCONTROL, 
                SMConstants.SM_DRIVE_CAN, 
                SMConstants.SM_DRIVE_ETHERCAT,
                SMConstants.SM_DRIVE_SERCOSIII, 
                SMConstants.SM_DRIVE_SPECIFIC 
            };

            bool bValuesCorrect = true;

            IEnumerable<IIoModuleReference> iomrConnectors = Connectors(iterator);

            foreach (IIoModuleReference iomr in iomrConnectors)
            {
                using (IIoModuleEditorHelper iomeHelper = iomr.CreateEditorHelper())
                {
                    // The connector is fetched with false here. The same call with true is used
                    // only in SetDriveId, right before a value is written.
                    IConnector con = iomeHelper.GetConnector(false);

                    if (con.ConnectorRole == ConnectorRole.Controller)
                    {
                        // common parameters
                        if (Array.IndexOf(SM_ADDITIONAL_PARAMETERS_MODULETYPES, con.ModuleType) != -1)
                        {
                            // The bool &= operator evaluates its right side every time, so all
                            // checks still run after the first failure and none is skipped by
                            // short-circuiting.
                            bValuesCorrect &= BasicPage_InputsCorrect(con);
                        }
                      
                        // special pages
                        if (Array.IndexOf(SM_SCALINGMAPPING_MODULETYPES, con.ModuleType) != -1)
                        {
                            bValuesCorrect &= ScalingMappingPage_InputsCorrect(con);
                        }

                        // SM_DRIVE_LOGIC appears in neither array above, so this is the only check
                        // it receives.
                        if (SMConstants.SM_DRIVE_LOGIC == con.ModuleType)
                        {
                            bValuesCorrect &= LogicPage_InputsCorrect(con);
                        }
                    }
                }
            }

            return bValuesCorrect;
        }

        /// <summary>
        /// Validates the scaling page. The pure scale factor must be acceptable, and each of the
        /// six scaling values (increments, two motor-turn values, two gear-output values, units)
        /// must parse as an integer greater than zero. A missing parameter or an unparsable value
        /// raises an exception, which the catch blocks turn into false.
        /// </summary>
        private bool ScalingMappingPage_InputsCorrect(IConnector con)
        {
            bool result = true;
            object oValue;
            TypeClass tc;
            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            long temp1, temp2;
            string errMsg;
            // CheckPureScaleFactor signals success with an empty message. The error text and the
            // two computed numbers are not needed here, so only emptiness is tested.
            errMsg = ScalingSettings_Full.CheckPureScaleFactor(new ParamAccessor(con.HostParameterSet), Strings.InvalidRatio, out temp1, out temp2);
            if (errMsg != "")
            {
                result = false;
            }

            try
            {
                // The IEC converter yields a boxed value whose text is parsed back into a long. A
                // value of 0 or -5 fails with <= 0, as does text that is not an integer.
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGINCS).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGMOTORTURNS1).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGMOTORTURNS2).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGGEAROUTPUT1).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGGEAROUTPUT2).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGUNITS).Value, out oValue, out tc);
                if (long.Parse(oValue.ToString()) <= 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Validates the basic drive page. The software limits must parse as reals with negative
        /// &lt;= positive, and the resulting scale factor and position period must be acceptable.
        /// Drive ID must parse as an integer. Jerk must be positive when a non-zero ramp type is
        /// set, and maximum velocity, acceleration and deceleration must all be positive.
        /// </summary>
        private bool BasicPage_InputsCorrect(IConnector con)
        {
            bool result = true;
            double dValue1 = 0, dValue2 = 0;
            TypeClass tc;
            object oValue;
            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITNEGATIVE).Value, out oValue, out tc);
                dValue1 = (double)oValue;
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITPOSITIVE).Value, out oValue, out tc);
                dValue2 = (double)oValue;
            }
            catch
            {
                result = false;
            }
            // The limits are only compared when both were read, because a failed read leaves its
            // value at 0. Example: -10 and 100 pass, 50 and 20 fail, equal limits pass.
            if (result && dValue1 > dValue2)
            {
                result = false;
            }

            long temp1, temp2;
            string errMsg;
            // The resulting scale factor is checked the same way as the pure one, with only the
            // emptiness of the returned message used.
            errMsg = ScalingSettings_Full.CheckResultingScaleFactor(new ParamAccessor(con.HostParameterSet), Strings.PosPeriodTooManyDigits, out temp1, out temp2);
            if (errMsg != "")
            {
                result = false;
            }

            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value, out oValue, out tc);
                
                // Throwing FormatException on a non-positive value sends it into the same catch as
                // a parse failure, so both end in result = false.
                if ((double)oValue <= 0.0)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                // Drive ID only has to be an integer; its range is not checked here.
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value, out oValue, out tc);
            }
            catch
            {
                result = false;
            }
            // Ramp type 0 needs no jerk value. Any other value makes the jerk check below
            // mandatory.
            iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.RAMPTYPE).Value, out oValue, out tc);
            if (long.Parse(oValue.ToString()) != 0)
            {
                try
                {
                    iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.RAMPJERK).Value, out oValue, out tc);
                    if ((double)oValue <= 0.0)
                    {
                        throw new FormatException();
                    }
                }
                catch
                {
                    result = false;
                }
            }
            // The three dynamic limits are checked independently, so each bad one sets the result
            // to false on its own.
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWMAXVELOCITY).Value, out oValue, out tc);
                if ((double)oValue <= 0.0)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWMAXACCELERATION).Value, out oValue, out tc);
                if ((double)oValue <= 0.0)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWMAXDECELERATION).Value, out oValue, out tc);
                if ((double)oValue <= 0.0)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Validates the logic page. Its limits and position period are checked as on the basic
        /// page. Drive ID and time shift only have to parse, and both filter depths must lie in 0
        /// to 15 inclusive; for example 16 or -1 fails. There is no scaling or ramp check.
        /// </summary>
        private bool LogicPage_InputsCorrect(IConnector con)
        {
            bool result = true;
            double dValue1 = 0, dValue2 = 0;
            TypeClass tc;
            object oValue;
            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITNEGATIVE).Value, out oValue, out tc);
                dValue1 = (double)oValue;
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITPOSITIVE).Value, out oValue, out tc);
                dValue2 = (double)oValue;
            }
            catch
            {
                result = false;
            }
            if (result && dValue1 > dValue2)
            {
                result = false;
            }

            try
            {
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value, out oValue, out tc);
                if ((double)oValue <= 0.0)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value, out oValue, out tc);
            }
            catch
            {
                result = false;
            }
            try
            {
                // Time shift may be any real, negative included; only convertibility matters.
                iConvertFromIEC.GetReal(con.HostParameterSet.GetParameter((long)DeviceParameter.TIMESHIFT).Value, out oValue, out tc);
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.FILTERDEPTHPOS).Value, out oValue, out tc);
                // The boxed integer is unboxed directly to int. Anything that cannot be unboxed as
                // int throws and is reported through the catch as invalid.
                if ((int) oValue < 0 || (int) oValue > 15)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            try
            {
                iConvertFromIEC.GetInteger(con.HostParameterSet.GetParameter((long)DeviceParameter.FILTERDEPTHVEL).Value, out oValue, out tc);
                if ((int)oValue < 0 || (int)oValue > 15)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Gives the connector a drive ID one above the highest ID among the other buffered
        /// devices. Example: other devices holding 0 and 3 give 4. Without other devices the ID is
        /// 0. A device whose ID cannot be read counts as 0, so any other device pushes the result
        /// to at least 1.
        /// </summary>
        private void SetDriveId(IConnector5 con, int nProj, Guid gdDriveDevice)
        {
            ushort usNextId = 0;

            Guid[] agdDeviceGuids = _dmbSM.DeviceGuids;
            foreach (Guid gdDev in agdDeviceGuids)
            {
                // The new device may already be in the buffer, and its own current ID must not
                // raise the next value.
                if (gdDev != gdDriveDevice)
                {
                    // The sum is an int cast back to ushort, so an existing ID of 65535 wraps to 0
                    // and does not raise the maximum.
                    usNextId = Math.Max(usNextId, (ushort)(GetDriveId(nProj, gdDev) + 1));
                }
            }
            // The ID is written to every matching connector in the new connector's subtree, not
            // just to the connector itself.
            SetDriveId(con.CreateModuleIterator(), usNextId);
        }
        /// <summary>
        /// Returns the drive ID of the first drive or encoder controller connector that has a
        /// DRIVEID parameter whose value parses as ushort. It returns 0 when none does, which
        /// callers cannot tell apart from a real ID 0.
        /// </summary>
        private ushort GetDriveId(int nProj, Guid gdDriveDevice)
        {
            foreach (IConnector con in ((IDeviceObject3)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdDriveDevice).Object).Connectors)
            {
                ushort usDriveId;
                // ushort.TryParse takes plain decimal text only, so a value written in another
                // literal form is treated as absent.
                if (con.ConnectorRole == ConnectorRole.Controller && s_all_drive_encoder_moduletypes.Exists(t => t == con.ModuleType) && con.HostParameterSet.Contains((long)DeviceParameter.DRIVEID) && ushort.TryParse(con.HostParameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value, out usDriveId))
                {
                    return usDriveId;
                }
            }
            return 0;
        }
        /// <summary>
        /// Pre-order depth-first walk over the iterator's current node and its descendants,
        /// yielding each node that is a connector. iDepth counts levels below the start node, and
        /// the loop ends once the walk climbs back to level 0. The shared iterator is moved in
        /// place and left off its starting node, so callers should not reuse it afterwards.
        /// </summary>
        static IEnumerable<IIoModuleReference> Connectors(IIoModuleIterator iterator)
        {
            int iDepth = 0;
            do
            {
                if (iterator.Current.IsConnector)
                {
                    yield return iterator.Current;
                }
                // Descending is tried first, which makes a parent come before its children in the
                // output.
                if (iterator.MoveToFirstChild())
                {
                    iDepth++;
                }
                else
                {
                    // A node without children moves to its next sibling. Where there is none, the
                    // walk climbs one level and tries that parent's sibling, repeating until a
                    // sibling is found or the start level is reached. The sibling move is
                    // evaluated before the depth test, so it is also attempted at the start level.
                    while
                    (
                        !iterator.MoveToNextSibling() &&
                        iDepth > 0
                    )
                    {
                        iterator.MoveToParent();
                        iDepth--;
                    }
                }
            }
            while (iDepth > 0);
        }

        /// <summary>
        /// Writes the given ID as invariant decimal text into DRIVEID on every drive or encoder
        /// controller connector in the subtree that has that parameter, and saves each helper.
        /// </summary>
        public void SetDriveId(IIoModuleIterator iterator, ushort usDriveId)
        {
            IEnumerable<IIoModuleReference> iomrConnectors = Connectors(iterator);

            foreach (IIoModuleReference iomr in iomrConnectors)
            {
                using (IIoModuleEditorHelper iomeHelper = iomr.CreateEditorHelper())
                {
                    IConnector con = iomeHelper.GetConnector(false);
                    if (con.ConnectorRole == ConnectorRole.Controller && s_all_drive_encoder_moduletypes.Exists(t => t == con.ModuleType) && con.HostParameterSet.Contains((long)DeviceParameter.DRIVEID))
                    {
                        // A second connector is requested with true for the write. When that
                        // returns null, the connector is skipped without saving.
                        IConnector c = iomeHelper.GetConnector(true);
                        if (c != null)
                        {
                            try
                            {
                                c.HostParameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value = usDriveId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                            }
                            finally
                            {
                                // Saving in finally keeps the helper's edit from staying open when
                                // setting the value throws.
                                iomeHelper.Save(true, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves an application GUID to its device object and rebuilds the mapping there. An
        /// empty GUID, a missing object or an object that is not an application returns without
        /// doing anything. Here the primary project is assumed to exist.
        /// </summary>
        public void UpdateMapping(Guid ApplicationGuid)
        {
            if (ApplicationGuid == Guid.Empty)
            {
                return;
            }

            int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project, ApplicationGuid);
            if (mo == null)
            {
                return;
            }

            IDeviceObject3 docPLC;
            try
            {
                // The hard cast throws for a non-application object, and the catch turns that into
                // a silent return.
                IApplicationObject appO = (IApplicationObject)mo.Object;
                mo = APEnvironment.ObjectMgr.GetObjectToRead(project, appO.DeviceGuid);
            }
            catch
            {
                return;
            }
            docPLC = mo.Object as IDeviceObject3;

            UpdateMapping(docPLC); // IPC device object from single device or from device in project -> there are the mapping parameter saved
        }
        
        /// <summary>
        /// Rebuilds the mapping for the subtree that starts at this connector's module.
        /// </summary>
        public void UpdateMapping(IConnector5 con)
        {
            IIoModuleIterator iterator = con.CreateModuleIterator();
            UpdateMapping(iterator);
        }

        /// <summary>
        /// Null-tolerant entry that rebuilds the mapping for the device's whole module tree.
        /// </summary>
        public void UpdateMapping(IDeviceObject3 doPLC)
        {
            if (doPLC == null)
            {
                return;
            }

            IIoModuleIterator iterator = doPLC.CreateModuleIterator();
            UpdateMapping(iterator);
        }
        /// <summary>
        /// Core mapping pass. For every controller connector with automatic mapping enabled, the
        /// address and type entries are first refilled from the matching fieldbus channels. Then,
        /// for any drive or encoder type, offsets, bit lengths and pointers are recalculated from
        /// those entries. Connectors without automatic mapping keep their hand-entered addresses
        /// but still get recalculated offsets.
        /// </summary>
        public void UpdateMapping(IIoModuleIterator iterator)
        {
            IEnumerable<IIoModuleReference> iomrConnectors = Connectors(iterator);

            foreach (IIoModuleReference iomr in iomrConnectors)
            {
                using (IIoModuleEditorHelper iomeHelper = iomr.CreateEditorHelper())
                {
                    IConnector con = iomeHelper.GetConnector(false);

                    if (con.ConnectorRole == ConnectorRole.Controller)
                    {
                        // The ParamWriter is created without an editor frame because this pass
                        // runs outside any open editor.
                        ParamWriter pw = new ParamWriter(null, iomeHelper);
                        
                        IParameter parAutomaticMapping = con.HostParameterSet.GetParameter((long)DeviceParameter.AUTOMATICMAPPING);
                        // The flag is compared case-insensitively with the text of true, so
                        // "TRUE", "True" and "true" all enable automatic mapping. A missing
                        // parameter means manual mapping.
                        if (parAutomaticMapping != null && parAutomaticMapping.Value.ToUpper().Equals((true).ToString().ToUpper()))
                        {
                            if (con.ModuleType == SMConstants.SM_DRIVE_ETHERCAT || con.ModuleType == SMConstants.SM_ENCODER_ETHERCAT || con.ModuleType == SMConstants.SML_DRIVE_ETHERCAT)
                            {
                                GetEtherCATMappedIOParameters(pw, con, con.GetDeviceObject());
                            }
                            else if (con.ModuleType == SMConstants.SM_DRIVE_CAN || con.ModuleType == SMConstants.SM_ENCODER_CAN || con.ModuleType == SMConstants.SML_DRIVE_CAN)
                            {
                                GetCANMappedIOParameters(pw, con, con.GetDeviceObject());
                            }
                            else if (con.ModuleType == SMConstants.SM_DRIVE_SERCOSIII)
                            {
                                GetSercosMappedIOParameters(pw, con, con.GetDeviceObject());
                            }
                        }
                        // update parameters for address, length and offset
                        con = iomeHelper.GetConnector(false);
                        // The connector is fetched again after the automatic-mapping writes, so
                        // the address calculation reads the address and type values just written.
                        if (s_all_drive_encoder_moduletypes.Exists(t => t == con.ModuleType))
                        {
                            // Outputs and inputs are separate blocks, each with its own count
                            // parameter as its base.
                            CalcMappingAddresses(pw, con,
                                DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS
                                );
                            CalcMappingAddresses(pw, con,
                                DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS
                                );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Executed after configuration
        /// </summary>
        /// <param name="con">drive connector</param>
        /// <param name="doSM">SoftMotion device object</param>
        public void DoAutoMapping(IConnectorEditorFrame editor, IConnector con, IDeviceObject doSM)
        {
            // Editor counterpart of UpdateMapping for a single connector. Writes go through the
            // editor frame, and the EtherCAT lookup uses the passed device object. Unlike
            // UpdateMapping, the module type is not checked before the address calculation, so any
            // connector with an AUTOMATICMAPPING parameter gets offsets recalculated.
            if (con == null)
                return;
            // Connectors without an AUTOMATICMAPPING parameter have no mapping block and are
            // skipped. IConnector5 is needed to get a module iterator for the editor helper.
            if ((con.HostParameterSet.Contains((long)DeviceParameter.AUTOMATICMAPPING)) &&
                (con is IConnector5))
            {
                    using (IIoModuleEditorHelper iomeHelper = ((IConnector5)con).CreateModuleIterator().Current.CreateEditorHelper())
                    {
                    ParamWriter pw = new ParamWriter(editor, iomeHelper);
                        // As in UpdateMapping, only a value equal to "TRUE" ignoring case triggers
                        // refilling from fieldbus channels. The calculation below runs in either
                        // case.
                        if (((IParameter)con.HostParameterSet.GetParameter((long)DeviceParameter.AUTOMATICMAPPING)).Value.ToUpper().Equals((true).ToString().ToUpper()))
                        {
                        
                            // try to call special function for parameter setting
                            if (con.ModuleType == SMConstants.SM_DRIVE_ETHERCAT || con.ModuleType == SMConstants.SM_ENCODER_ETHERCAT || con.ModuleType == SMConstants.SML_DRIVE_ETHERCAT)
                            {
                                GetEtherCATMappedIOParameters(pw, con, doSM);
                            }
                            else if (con.ModuleType == SMConstants.SM_DRIVE_CAN || con.ModuleType == SMConstants.SM_ENCODER_CAN || con.ModuleType == SMConstants.SML_DRIVE_CAN)
                            {
                                GetCANMappedIOParameters(pw, con, con.GetDeviceObject());
                            }
                            else if (con.ModuleType == SMConstants.SM_DRIVE_SERCOSIII)
                            {
                                GetSercosMappedIOParameters(pw, con, con.GetDeviceObject());
                            }
                        }
                        // Offsets are recalculated after the optional refill, so they always match
                        // the current address and type values.
                        CalcMappingAddresses(pw, con,
                            DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS
                            );
                        CalcMappingAddresses(pw, con,
                            DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS
                            );
                    }
                }
        }

        /// <summary>
        /// Calculates address offset, bit offset and bit length of all mapped variables
        /// </summary>
        public void CalcMappingAddresses(ParamWriter pw, IConnector conSMDevice, uint uipnNoStandardMappings)
        {
            // Reads the entry count from the count parameter and recalculates each entry. A
            // missing or unparsable count is swallowed and leaves 0, so nothing is written.
            int iNumberInputs = 0;

            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object oValue;
            TypeClass tc;
            try
            {
                IParameter parameter = conSMDevice.HostParameterSet.GetParameter((long)uipnNoStandardMappings);
                if (parameter != null)
                {
                    iConvertFromIEC.GetInteger(parameter.Value, out oValue, out tc);
                    iNumberInputs = int.Parse(oValue.ToString());
                }
            }
            catch
            {
            }

            // Entries are numbered from 1 at steps of 10 above the count parameter. With base B
            // and a count of 3 they sit at B+10, B+20 and B+30, and each entry's fields are
            // offsets from there.
            for (int i = 1; i <= iNumberInputs; i++)
            {
                CalcAddressOffset(pw, conSMDevice, uipnNoStandardMappings + 10 * i);
                CalcBitLength(pw, conSMDevice, uipnNoStandardMappings + 10 * i);
            }
        }

        /// <summary>
        /// Calculate the bit offset of an mapped variable from the i/o address
        /// write this into the parameter 'BitOffset_XXXX'
        /// </summary>
        /// <param name="pw"></param>
        /// <param name="con"></param>
        /// <param name="lBaseParam"></param>
        private void CalcAddressOffset(ParamWriter pw, IConnector con, long lBaseParam)
        {
            // Turns an entry's address text into an address offset, a bit offset and an ADR
            // pointer expression, and writes all three. An entry without an address parameter is
            // left unchanged.
            IParameter parAddress = con.HostParameterSet.GetParameter(lBaseParam + (long)MappingTableParameter.GENERICADDRESS);
            if (parAddress == null)
                return;
            uint uiAddress;
            uint uiBitOffset;
            string sIoAddress;
            string stParamValue;
            string stIecIoAddress = parAddress.Value;
            // A quoted direct I/O address that parses yields its byte offset, bit offset and ADR
            // of the bare address. The parse multiplies the index by the element size, so an index
            // 3 in %ID gives offset 12.
            if (IsProcessIoAddress(stIecIoAddress) == true && GetAddressOffset(stIecIoAddress, out uiAddress, out uiBitOffset, out sIoAddress) == true)
            {
                stParamValue = "ADR(" + sIoAddress + ")";
            }
            else if (IsProcessIoAddress(stIecIoAddress) == false && stIecIoAddress.Length > 2)
            {
                // enter ADR(<Variable>) and offsets = 0 -> use the IEC variable directly
                uiAddress = 0;
                uiBitOffset = 0;
                // Any other quoted text longer than the two quotes is used as a variable name:
                // "'myVar'" becomes ADR(myVar) with both offsets 0.
                stParamValue = "ADR(" + stIecIoAddress.Substring(1, stIecIoAddress.Length - 2) + ")";
            }
            else
            {
                // for safety reason
                uiAddress = uint.MaxValue;
                uiBitOffset = 0;
                // This branch covers empty "''", text of two characters or fewer, and a direct
                // address that failed to parse. The offset is set to uint.MaxValue and the pointer
                // to the literal 0, so such an entry never resolves to address zero.
                stParamValue = "0";
            }
            // Each write gives the parameter ID, value, a name built from the entry base and an
            // IEC type. ParamWriter can then create the parameter if it does not exist yet.
            pw.Write(con, lBaseParam + (long)MappingTableParameter.ADDRESSOFFSET, uiAddress.ToString(), "AddressOffset_" + lBaseParam.ToString(), "std:UDINT");
            pw.Write(con, lBaseParam + (long)MappingTableParameter.BITOFFSET, uiBitOffset.ToString(), "BitOffset_" + lBaseParam.ToString(), "std:USINT");
            pw.Write(con, lBaseParam + (long)MappingTableParameter.ADDRESSPOINTER, stParamValue, "AddressPointer_" + lBaseParam.ToString(), "std:POINTER TO BYTE");
        }

        /// <summary>
        /// Direct addresses are recognized by the quote-percent prefix that SetAddress produces, so
        /// an address stored without the leading quote is treated as a variable.
        /// </summary>
        private static bool IsProcessIoAddress(string s)
        {
            return s.StartsWith("'%");
        }

        /// <summary>
        /// parse the mapped io address
        /// </summary>
        /// <param name="s"></param>
        /// <param name="uiAddress"></param>
        /// <param name="uiBitOffset"></param>
        /// <param name="sAddress"></param>
        /// <returns></returns>
        private bool GetAddressOffset(string s, out uint uiAddress, out uint uiBitOffset, out string sAddress)
        {
            // Parses a quoted direct address into a byte offset and a bit offset, and returns the
            // bare address for use with ADR. The outputs start at uint.MaxValue, 0 and "0" and are
            // overwritten only as parsing proceeds. Failures of the integer parses are not caught
            // here and go to the caller.
            bool bInput;
            bool bOutput;
            uint uiSize;

            uiAddress = uint.MaxValue;
            uiBitOffset = 0;
            sAddress = "0";
            if (s == null)
            {
                return false; // illegal format
            }
            if (s.Length < 2)
            {
                return false; // illegal format
            }
            // Only the leading quote is dropped from s. sAddress additionally drops the last
            // character, so "'%IW4'" gives sAddress "%IW4".
            s = s.Substring(1, s.Length -1);
            sAddress = s.Substring(0, s.Length -1);

            // A usable address needs a percent sign plus at least a direction letter, a size
            // letter and one digit.
            if (s.Length < 4 || s[0] != '%')
            {
                return false; // illegal format
            }

            bInput = s[1] == 'I' || s[1] == 'i';
            bOutput = s[1] == 'Q' || s[1] == 'q';

            if (!bInput && !bOutput)
            {
                return false;
            }

            uiSize = 0;

            // The size letter sets the bytes per index: B and X give 1, W gives 2 and D gives 4.
            // An X address is therefore handled like a byte address with a separate bit number.
            switch (s[2])
            {
                case 'B':
                case 'X':
                case 'b':
                case 'x':
                    uiSize = 1;
                    break;
                case 'W':
                case 'w':
                    uiSize = 2;
                    break;
                case 'D':
                case 'd':
                    uiSize = 4;
                    break;
                default:
                    return false; // illegal format
            }

            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            s = s.Substring(3);
            TypeClass tc;
            object oValue;

            // The index and the optional bit number are split at the first dot only. Example: an
            // index part of 5 with size W gives uiAddress 10.
            string[] addressParts = s.Split(new char[] { '.' }, 2);

            iConvertFromIEC.GetInteger(addressParts[0], out oValue, out tc);
            // This is the byte offset written as AddressOffset. It is the index times the element
            // size, not the raw index.
            uiAddress = uint.Parse(oValue.ToString()) * uiSize;

            if (addressParts.Length > 1)
            {
                iConvertFromIEC.GetInteger(addressParts[1], out oValue, out tc);
                uiBitOffset = uint.Parse(oValue.ToString());
            }
            return true;
        }
        
        /// <summary>
        /// Method generates the listitem string for the bitlength parameter
        /// supported types are: BIT, BOOL, BYTE, UINT, INT, USINT, SINT, UDINT, DINT, DWORD, REAL, WORD, STRING, WSTRING, ULINT, LINT, LWORD, LREAL;
        /// TIME is not supported. If TIME is used, the length parameter remains zero
        ///  </summary>
        public void CalcBitLength(ParamWriter pw, IConnector con, long lBaseParam)
        {
            // Writes the bit length that matches the entry's quoted type name. An entry without a
            // type parameter gets no length written.
            IParameter parType = con.HostParameterSet.GetParameter(lBaseParam + (long)MappingTableParameter.GENERICTYPE);
            if (parType != null)
                pw.Write(con, lBaseParam + (long)MappingTableParameter.BITLENGTH, GetSize(parType.Value).ToString(), "BitLength_" + lBaseParam.ToString(), "std:USINT");
        }

        private void SetVarType(ParamWriter pw, IConnector con, long lBaseParam, string sType)
        {
            // The type is stored as a quoted IEC string literal, which GetSize later strips off
            // again.
            pw.Write(con, lBaseParam + (long)MappingTableParameter.GENERICTYPE, "'"+sType+"'", "Type_" + lBaseParam.ToString(), "std:STRING"); 
        }
        private void SetAddress(ParamWriter pw, IConnector con, long lBaseParam, string sAddress)
        {
            // The address is stored quoted too, which is why IsProcessIoAddress checks for
            // quote-percent. An empty address becomes "''", which CalcAddressOffset maps to offset
            // uint.MaxValue.
            pw.Write(con, lBaseParam + (long)MappingTableParameter.GENERICADDRESS, "'" + sAddress + "'", "Address_" + lBaseParam.ToString(), "std:STRING"); 
        }
        /// <summary>
        /// Maps a quoted IEC type name to its size in bits, ignoring case. "'int'" gives 16,
        /// "'LREAL'" gives 64, and STRING and WSTRING are sized as 80 characters, giving 640 and
        /// 1280. Null, too-short or unknown names, TIME included, give 0.
        /// </summary>
        protected int GetSize(string stType)
        {
            if (stType == null)
            {
                return 0;
            }
            if (stType.Length < 2)
            {
                return 0;
            }
            // The first and last characters are dropped as the quotes, so a name stored without
            // quotes loses real letters and falls to the default of 0.
            stType = stType.Substring(1, stType.Length - 2);
            switch (stType.ToUpper())
            {
                case ("BIT"):
                    return 1;
                case ("BOOL"):
                case ("BYTE"):
                case ("SINT"):
                case ("USINT"):
                    return 8;
                case ("WORD"):
                case ("INT"):
                case ("UINT"):
                    return 16;
                case ("DWORD"):
                case ("DINT"):
                case ("UDINT"):
                case ("REAL"):
                    return 32;
                case ("LWORD"):
                case ("LINT"):
                case ("ULINT"):
                case ("LREAL"):
                    return 64;
                case ("STRING"):
                    return 80 * 8;
                case ("WSTRING"):
                    return 80 * 2 * 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Updates the Editors mapping DataGrids
        /// executed in the Editor OnReadValues(IIoConnector conEditorActive, IIoConnector conPLC)
        /// </summary>
        /// <param name="con"></param>
        /// <param name="dgvInputs"></param>
        /// <param name="dgvOutputs"></param>
        public void UpdateMappingTable(IConnector con, DataGridView dgvInputs, DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs)
        {
            // Fills both grids from the connector and returns the entry counts through the ref
            // arguments. The HostParameterSet check gates this on the presence of
            // AUTOMATICMAPPING, and it does nothing for connectors without one, leaving the counts
            // as they were.
            if (con.HostParameterSet.Contains((long)DeviceParameter.AUTOMATICMAPPING)) // not via iParam interface -> performance issue
            {
                iNumberInputs = SetMappingTable(con, "Inputs", DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, dgvInputs);
                iNumberOutputs = SetMappingTable(con, "Outputs", DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, dgvOutputs);

                // The address and type cells are refreshed from the configuration after the tables
                // are built, for the rows that exist.
                ReadMappingParamsFromConfig(con, iNumberInputs, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, dgvInputs);
                ReadMappingParamsFromConfig(con, iNumberOutputs, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, dgvOutputs);
            }
        }
        /// <summary>
        /// Fills the mapping table of the grid from the connector parameters
        /// </summary>
        /// <returns>number of mapping entries</returns>
        public int SetMappingTable(IConnector con, string sTableName, uint uiParamBase, DataGridView dgv)
        {
            // Builds a four-column table for one mapping block, binds it to the grid and returns
            // the number of complete entries. The object-name and number columns are read-only,
            // while address and type stay editable. With a null connector the grid gets the empty
            // table and 0 is returned.
            int iNumber = 0;
            DataTable dt = new DataTable(sTableName);
            DataColumn dtc;
            dtc = new DataColumn(Strings.CyclicObject, Type.GetType("System.String"));
            dtc.ReadOnly = true;
            dt.Columns.Add(dtc);
            dtc = new DataColumn(Strings.ObjectNumber, Type.GetType("System.String"));
            dtc.ReadOnly = true;
            dt.Columns.Add(dtc);
            dtc = new DataColumn(Strings.Address, Type.GetType("System.String"));
            dt.Columns.Add(dtc);
            dtc = new DataColumn(Strings.Type, Type.GetType("System.String"));
            dt.Columns.Add(dtc);
            // The grid is grayed only when a connector is present. With a null connector it keeps
            // its previous look.
            if (con != null)
            {
                DataRow dr;
                IParameter parameter;
                IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                // check if axis is automatic mapped
                parameter = con.HostParameterSet.GetParameter((long)(long)DeviceParameter.AUTOMATICMAPPING);
                // Automatic mapping grays the table because its addresses are filled from the
                // fieldbus and not typed in.
                bool bAutomatic = false;
                if (parameter != null)
                    bAutomatic = ((IDataElement)parameter).Value.ToUpper().Equals((true).ToString().ToUpper());
                
                // LogicalDevice
                parameter = con.HostParameterSet.GetParameter((long)DeviceParameter.LOGICALDEVICE);
                int iLogicalDevice = 0;
                if (parameter != null)
                {
                    object oValue;
                    TypeClass tc;
                    iConvertFromIEC.GetInteger(parameter.Value, out oValue, out tc);
                    iLogicalDevice = int.Parse(oValue.ToString());
                }

                // inputs
                parameter = con.HostParameterSet.GetParameter((long)uiParamBase);
                if (parameter != null)
                {
                    object oValue;
                    TypeClass tc;
                    iConvertFromIEC.GetInteger(parameter.Value, out oValue, out tc);
                    iNumber = int.Parse(oValue.ToString());
                    // Rows are added in entry order, one for each entry i, whose parameters sit 10
                    // IDs apart above the base.
                    for (int i = 0; i < iNumber; i++)
                    {
                        if (con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.OBJNAME) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.INDEXSUBINDEX) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.GENERICADDRESS) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.ADDRESSOFFSET) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.BITLENGTH) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.BITOFFSET) == null ||
                            con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.GENERICTYPE) == null)
                        {
                            // The count is cut at the first entry that lacks any of its seven
                            // parameters. Entries after a gap are not shown, even when complete,
                            // and the returned number tells callers how many rows exist.
                            iNumber = i;
                            break;
                        }

                        dr = dt.NewRow();
                        parameter = (IParameter)con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.OBJNAME);
                        dr[0] = ((IDataElement)parameter).VisibleName;
                        parameter = (IParameter)con.HostParameterSet.GetParameter(uiParamBase + ((i + 1) * 10) + (int)MappingTableParameter.INDEXSUBINDEX);
                        // With logical device 0, an index:subindex value is shown unchanged. A
                        // value without a colon is prefixed with "0 : ".
                        if (iLogicalDevice == 0)
                        {
                            if (((IDataElement)parameter).Value.IndexOf(":") > 0)
                                dr[1] = ((IDataElement)parameter).Value;
                            else
                                dr[1] = iLogicalDevice.ToString() + " : " + ((IDataElement)parameter).Value;
                        }
                        else
                        {
                            // check for segmentation
                            int iColon = ((IDataElement)parameter).Value.IndexOf(":");
                            if (iColon > 0)
                            {
                                int temp1 = 0;
                                int temp2 = 0;
                                try
                                {
                                    iConvertFromIEC.GetInteger(((IDataElement)parameter).Value.Substring(0, iColon), out oValue, out tc);
                                    temp1 = int.Parse(oValue.ToString());
                                    iConvertFromIEC.GetInteger(((IDataElement)parameter).Value.Substring(iColon + 1), out oValue, out tc);
                                    temp2 = int.Parse(oValue.ToString());
                                }
                                catch { }
                                // For a non-zero logical device the index is shifted by 0x800 per
                                // device. Example: halves read as 0x2000 and 1 with logical device
                                // 1 display as "16#2800:16#1". A half that fails to convert stays
                                // 0, because the catch swallows the error.
                                temp1 += 0x0800 * iLogicalDevice;
                                dr[1] = "16#" + temp1.ToString("X") + ":16#" + temp2.ToString("X");
                            }
                            else
                            {
                                dr[1] = iLogicalDevice.ToString() + " : " + ((IDataElement)parameter).Value;
                            }
                        }
                        dt.Rows.Add(dr);
                    }
                }
                // The bitwise OR evaluates both sides, and the grid becomes read-only and gray
                // when there are no entries or when mapping is automatic.
                SetDataGridViewGrayed(dgv, (iNumber == 0) | bAutomatic);
            }
            // The grid is bound to the new table even when no connector was given, which clears
            // any earlier rows.
            dgv.DataSource = dt;
            return iNumber;
        }
        /// <summary>
        /// Grayed mode makes the grid read-only, dims its text and sets the selection colours to
        /// the normal window colours, so selected cells look unselected.
        /// </summary>
        public void SetDataGridViewGrayed(DataGridView dgv, bool bGray)
        {
            dgv.ReadOnly = bGray;
            dgv.DefaultCellStyle.ForeColor = bGray ? SystemColors.GrayText : SystemColors.ControlText;
            dgv.DefaultCellStyle.SelectionBackColor = bGray ? SystemColors.Window : SystemColors.Highlight;
            dgv.DefaultCellStyle.SelectionForeColor = bGray ? SystemColors.GrayText : SystemColors.HighlightText;
            dgv.Invalidate();
        }
        public void ReadMappingParamsFromConfig(IConnector con, int iNumberParams, uint uiParamBase, DataGridView dgv)
        {
            // The grid's data source must be the DataTable built by SetMappingTable, since the
            // cast would fail for anything else.
            DataTable dt = (DataTable)dgv.DataSource;
            // The row count bounds the loop as well, so a count larger than the table never
            // indexes past its rows.
            for (int j = 0; j < Math.Min(dt.Rows.Count, iNumberParams); j++)
            {
                IParameter parameter;

                // Address
                parameter = con.HostParameterSet.GetParameter(uiParamBase + ((j + 1) * 10) + (int)MappingTableParameter.GENERICADDRESS);
                if (parameter != null)
                    dt.Rows[j][(int)MappingTableCols.GENERICADDRESS] = parameter.Value;
                // Type
                parameter = con.HostParameterSet.GetParameter(uiParamBase + ((j + 1) * 10) + (int)MappingTableParameter.GENERICTYPE);
                if (parameter != null)
                    dt.Rows[j][(int)MappingTableCols.GENERICTYPE] = parameter.Value;
            }
        }

        /// <summary>
        /// Writes edited grid cells back into the connector parameters. A parameter is only
        /// assigned when its value differs from the cell, which avoids needless modifications. Rows
        /// are indexed directly up to iNumberParams, so the count passed in must not exceed the
        /// table's row count.
        /// </summary>
        public void ReadParamsFromMappingTable(IConnector con, int iNumberParams, uint uiParamBase, DataGridView dgv)
        {
            DataTable dt = (DataTable)dgv.DataSource;
            for (int j = 0; j < iNumberParams; j++)
            {
                IParameter parameter;

                parameter = con.HostParameterSet.GetParameter(uiParamBase + ((j + 1) * 10) + (int)(MappingTableParameter.INDEXSUBINDEX));
                // The index/subindex value is written back only when its column is editable.
                if (parameter != null && !dt.Columns[(int)MappingTableCols.INDEXSUBINDEX].ReadOnly && !(((IDataElement)parameter).Value.Equals(dt.Rows[j][(int)MappingTableCols.INDEXSUBINDEX])))
                {
                    ((IDataElement)parameter).Value = (string)dt.Rows[j][(int)MappingTableCols.INDEXSUBINDEX];
                }
                parameter = con.HostParameterSet.GetParameter(uiParamBase + ((j + 1) * 10) + (int)(MappingTableParameter.GENERICADDRESS));
                // Address and type are written back whenever they differ. The cells are cast to
                // string, so a DBNull cell would throw here.
                if (parameter != null && !(((IDataElement)parameter).Value.Equals(dt.Rows[j][(int)MappingTableCols.GENERICADDRESS])))
                {
                    ((IDataElement)parameter).Value = (string)dt.Rows[j][(int)MappingTableCols.GENERICADDRESS];
                }
                parameter = con.HostParameterSet.GetParameter(uiParamBase + ((j + 1) * 10) + (int)MappingTableParameter.GENERICTYPE);
                if (parameter != null && !(((IDataElement)parameter).Value.Equals(dt.Rows[j][(int)MappingTableCols.GENERICTYPE])))
                {
                    ((IDataElement)parameter).Value = (string)dt.Rows[j][(int)MappingTableCols.GENERICTYPE];
                }
            }
        }

        /// <summary>
        /// Refills a CANopen axis's address and type entries. The code climbs two levels from the
        /// axis connector's module, and if that parent's device is a CAN remote device, it reads
        /// the PDO channels of that device's controller connector.
        /// </summary>
        private void GetCANMappedIOParameters(ParamWriter pw, IConnector con, IDeviceObject doSM)
        {
            // sometimes called from restored SoftMotion (single) device
            if (!(con is IConnector5))
                return;

            // move up to connector level
            IIoModuleIterator iterator = ((IConnector5)con).CreateModuleIterator();
            // move to SoftMotionDevice Object
            iterator.MoveToParent();
            // move to CANopenMaster
            iterator.MoveToParent();
            // The helper is disposed by the using block on every return path inside it.
            using (IIoModuleEditorHelper iomeHelper = iterator.Current.CreateEditorHelper())
            {
                
                IConnector conCANopenM = null;
                try
                {
                    // An exception from GetConnector is swallowed and leaves null. The IConnector3
                    // check just below then turns that into an early return.
                    conCANopenM = iomeHelper.GetConnector(false);
                }
                catch
                {
                }

                // self healing capability
                if (!(conCANopenM is IConnector3))
                    return;

                IConnector3 conCanOpen = (IConnector3)conCANopenM;

                if (conCANopenM != null && conCanOpen.GetDeviceObject().DeviceIdentification.Type == SMConstants.CAN_REMOTE_DEVICE)
                {
                    IConnector conCanOpenStation = null;
                    // find CANopenStation
                    foreach (IConnector connector in conCanOpen.GetDeviceObject().Connectors)
                    {				
                        // The first controller connector of the remote-device module type is taken
                        // as the station, and later matches are ignored.
                        if (connector.ModuleType == SMConstants.CAN_REMOTE_DEVICE &&
                            connector.ConnectorRole == ConnectorRole.Controller)
                        {
                            conCanOpenStation = connector;
                            break;
                        }
                    }

                    if (conCanOpenStation == null || conCanOpenStation.ModuleType != SMConstants.CAN_REMOTE_DEVICE
                            || conCanOpenStation.ConnectorRole != ConnectorRole.Controller)
                        return;

                    // Channels read from the receive-PDO mapping area fill the output entries, and
                    // channels from the transmit-PDO area fill the input entries.
                    IList<IoChannel> rgChOut = DevHelpers.CAN_GetChannels(conCanOpenStation, SMConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS);
                    // enter address, type,  offset, length to the PLC_PRG parameter group
                    EnterMappedIOAddressStringCANopen(pw, con, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, false, rgChOut);

                    IList<IoChannel> rgChIn = DevHelpers.CAN_GetChannels(conCanOpenStation, SMConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS);
                    EnterMappedIOAddressStringCANopen(pw, con, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, false, rgChIn);
                }
            }
        }

        /// <summary>
        /// Refills an EtherCAT axis's output and input entries from the slave's process data. The
        /// channel and index naming scheme switches to SoE when the connector's interface name
        /// matches exactly.
        /// </summary>
        private void GetEtherCATMappedIOParameters(ParamWriter pw, IConnector conSMAxis, IDeviceObject doSM)
        {
            // The interface string is compared exactly, so any other interface name, even one that
            // differs only in case, takes the CoE path.
            bool bSoE = conSMAxis.Interface == "Common.SoftMotion.EtherCAT.SoE_Standard";
            
            IEnumerable<IoChannel> rgChIn;
            IEnumerable<IoChannel> rgChOut;
            
            GetEtherCatIoChannels(conSMAxis, bSoE, out rgChIn, out rgChOut);
            
            // Outputs are entered before inputs, the same order as in the CANopen and Sercos
            // paths.
            EnterMappedIOAddressStringCANopen(pw, conSMAxis, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, bSoE, rgChOut);
            
            EnterMappedIOAddressStringCANopen(pw, conSMAxis, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, bSoE, rgChIn);
        }

        /// <summary>
        /// Collects the EtherCAT input and output channels for an axis from one of three sources,
        /// and returns empty sequences when none applies.
        /// </summary>
        private static void GetEtherCatIoChannels(IConnector conSMAxis, bool bSoE, out IEnumerable<IoChannel> channelsInput, out IEnumerable<IoChannel> channelsOutput)
        {
            channelsOutput = Enumerable.Empty<IoChannel>();
            channelsInput = Enumerable.Empty<IoChannel>();

            // Without an ETC slave connector above the axis, the process data comes from a parent
            // process-data provider. When no provider is found either, both sequences stay empty.
            IConnector conETCSlave = DevHelpers.FindParentETC_Slave(conSMAxis);
            if (conETCSlave == null)
            {
                // synchronous with master
                Pair<IDeviceObject, IEtherCATProcessDataProvider> slave = DevHelpers.FindParentEtcProcessDataProvider(conSMAxis);
                if (slave.first != null)
                {
                    PDOMapping.FillChannels(slave.second.GetEtherCATProcessData(slave.first), bSoE, out channelsInput, out channelsOutput);
                }
            }
            else
            {
                // When the notification service is available it supplies the slave's process data
                // directly.
                if (APEnvironment.ETCNotificationOrNull != null)
                {
                    // asynchronous before master
                    var devSlave = conETCSlave.GetDeviceObject();
                    PDOMapping.FillChannels(APEnvironment.ETCNotificationOrNull.GetSlaveProcessData(devSlave), bSoE, out channelsInput, out channelsOutput);
                }
                else
                {
                    // self healing
                    foreach (IConnector conM in DevHelpers.ETC_SlaveAndModuleConnectors(conETCSlave))
                    {
                        // Otherwise channels are gathered from the slave and each of its module
                        // connectors. Enumerable.Concat chains them lazily, so they are produced
                        // when the caller enumerates them.
                        channelsOutput = Enumerable.Concat(channelsOutput, DevHelpers.ETC_GetChannels(conM, SMConstants.ETC_MAPNUMBEROFOUTPUTS, SMConstants.ETC_RXPDO_ENTRIES, SMConstants.ETC_OUT, bSoE));
                        channelsInput = Enumerable.Concat(channelsInput, DevHelpers.ETC_GetChannels(conM, SMConstants.ETC_MAPNUMBEROFINPUTS, SMConstants.ETC_TXPDO_ENTRIES, SMConstants.ETC_INP, bSoE));
                    }
                }
            }
        }
        /// <summary>
        /// Matches each numbered mapping entry to a channel by its object identifier, and writes
        /// the channel's mapped variable and type into the entry. An entry with an empty
        /// index/subindex is skipped. An entry with no matching channel gets an empty address and
        /// type, which later calculate to offset uint.MaxValue and bit length 0.
        /// </summary>
        private void EnterMappedIOAddressStringCANopen(ParamWriter pw, IConnector conSMDevice, uint uipnNoStandardMappings, bool bSoE, IEnumerable<IoChannel> channels)
        {
            int iNumberMappings = 0;

            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object oValue;
            TypeClass tc;
            try
            {
                // A missing or unparsable count is swallowed and leaves 0, so no entry is touched.
                iConvertFromIEC.GetInteger(conSMDevice.HostParameterSet.GetParameter((long)uipnNoStandardMappings).Value, out oValue, out tc);
                iNumberMappings = int.Parse(oValue.ToString());
            }
            catch
            {
            }
            // LogicalDevice
            IParameter parameter = conSMDevice.HostParameterSet.GetParameter((long)DeviceParameter.LOGICALDEVICE);
            // The logical device number feeds the generated identifier, so entries match channels
            // of the right logical device.
            int iLogicalDevice = 0;
            if (parameter != null)
            {
                iConvertFromIEC.GetInteger(parameter.Value, out oValue, out tc);
                iLogicalDevice = int.Parse(oValue.ToString());
            }

            // Entries are visited at base + 10*i for i from 1 to the count, the same layout
            // CalcMappingAddresses reads.
            for (int i = 1; i <= iNumberMappings; i++)
            {
                IParameter parameterIndexSubIndex = conSMDevice.HostParameterSet.GetParameter(uipnNoStandardMappings + (10 * i) + (long)MappingTableParameter.INDEXSUBINDEX);
                if (parameterIndexSubIndex != null && parameterIndexSubIndex.Value.Length > 0)
                {
                    string sObject = "";
                    if (bSoE)
                    {
                        // SoE name
                        int iPos1 = parameterIndexSubIndex.Value.IndexOf('-');
                        // SoE identifiers need two dashes with text before the first and between
                        // the two. For "S-0-47" the parts "S", "0" and "47" are passed on. A value
                        // without that shape leaves sObject empty.
                        int iPos2 = parameterIndexSubIndex.Value.IndexOf('-', iPos1 + 1);
                        if ((iPos1 > 0) && (iPos2 > iPos1 + 1))
                        {
                            sObject = DevHelpers.GenerateStandardIndexSubIndexStringSercos((ushort)iLogicalDevice,
                                parameterIndexSubIndex.Value.Substring(0, iPos1),
                                parameterIndexSubIndex.Value.Substring(iPos1 + 1, iPos2 - iPos1 - 1),
                                parameterIndexSubIndex.Value.Substring(iPos2 + 1));
                        }
                    }
                    else
                    {
                        // COE parameter number
                        int iColon = parameterIndexSubIndex.Value.IndexOf(":");
                        // CoE values are split at the first colon into index and subindex. Without
                        // a colon, or with a colon in first position, sObject stays empty.
                        if (iColon > 0)
                        {
                            sObject = DevHelpers.GenerateStandardIndexSubIndexStringCANopen(
                                parameterIndexSubIndex.Value.Substring(0, iColon),
                                parameterIndexSubIndex.Value.Substring(iColon + 1),
                                iLogicalDevice);
                        }
                    }
                    // The first channel whose identifier equals sObject exactly is used, so the
                    // generated form must be character-for-character the same as the channel's.
                    IoChannel ioc = Fun.Find(ioc2 => sObject.Equals(ioc2.sObject), channels);
                    string s1 = "";
                    string s2 = "";
                    if (ioc != null)
                    {
                        s1 = ioc.sMappedVar;
                        s2 = ioc.sMapVarType;
                    }
                    // Address and type are written for every non-empty entry, including unmatched
                    // ones, so stale mappings are overwritten with empty values.
                    SetAddress(pw, conSMDevice, uipnNoStandardMappings + (10 * i), s1);
                    SetVarType(pw, conSMDevice, uipnNoStandardMappings + (10 * i), s2);
                }
            }
        }

        /// <summary>
        /// Refills a Sercos III axis's entries. It climbs two levels from the axis module, and if
        /// that parent's device is of the Sercos III device type, it reads the channels of its
        /// first controller connector of the Sercos module type. Identifiers are matched
        /// numerically through sIIIParseIDN.
        /// </summary>
        private void GetSercosMappedIOParameters(ParamWriter pw, IConnector con, IDeviceObject doSM)
        {
            // sometimes called from restored SoftMotion (single) device
            if (!(con is IConnector5))
                return;

            // move up to connector level
            IIoModuleIterator iterator = ((IConnector5)con).CreateModuleIterator();
            // move to SoftMotionDevice Object
            iterator.MoveToParent();
            // move to Sercos master
            iterator.MoveToParent();
            // This helper is not in a using block. It is disposed explicitly at the end of the
            // method.
            IIoModuleEditorHelper iomeHelper = iterator.Current.CreateEditorHelper();
            IConnector conSercosMaster = null;
            conSercosMaster = iomeHelper.GetConnector(false);

            // self healing capability
            if (!(conSercosMaster is IConnector3))
                return;

            IConnector3 conSercosMasterObj = (IConnector3)conSercosMaster;

            // The device type must match the Sercos III type, or no entries are changed.
            if (conSercosMaster != null && conSercosMasterObj.GetDeviceObject().DeviceIdentification.Type == SMConstants.sIII_DEVICE_TYPE)
            {
                IConnector conSercosSlave = null;

                // find slave
                foreach (IConnector connector in conSercosMasterObj.GetDeviceObject().Connectors)
                {
                    if (connector.ModuleType == SMConstants.sIII_MODULE_TYPE &&
                        connector.ConnectorRole == ConnectorRole.Controller)
                    {
                        conSercosSlave = connector;
                        break;
                    }
                }

                if (conSercosSlave == null || conSercosSlave.ModuleType != SMConstants.sIII_MODULE_TYPE
                        || conSercosSlave.ConnectorRole != ConnectorRole.Controller)
                    return;

                // The channel list fetched with false feeds the output entries and the one fetched
                // with true feeds the input entries.
                IList<IoChannel> RgChOut = DevHelpers.sIII_GetChannels(conSercosSlave, false);

                // enter address, type,  offset, length to the PLC_PRG parameter group
                EnterMappedIOAddressStringIDN(pw, con, DeviceParameter.NUMBEROFOUTPUTSTANDARDMAPPINGS, RgChOut);

                IList<IoChannel> RgChIn = DevHelpers.sIII_GetChannels(conSercosSlave, true);

                EnterMappedIOAddressStringIDN(pw, con, DeviceParameter.NUMBEROFINPUTSTANDARDMAPPINGS, RgChIn);
            }
            iomeHelper.Dispose();
        }
        /// <summary>
        /// Converts a decimal string Px-yyyy-zzzz-wwww nach 0xZYX1 in order to get a canonical (alpha-numerical identical) string
        /// </summary>
        /// <param name="stValue"></param>
        /// <returns></returns>
        public uint sIIIParseIDN(string stValue)
        {
            // Packs an IDN text into a 32-bit key: element3 in bits 0-11, activity level in bits
            // 12-14, bit 15 set for P and clear for S, element4 in bits 16-23 and block5 in bits
            // 24-31. Text of any other shape, or with a part that does not parse, gives 0.
            uint block5 = 0, element3 = 0, element4 = 0;
            bool P_or_S = false;
            ushort ActivityLevel = 0;
            string[] s;
            char[] delim = new char[2];
            delim[0] = '-';
            delim[1] = '.';
            // Both dashes and dots split, so "S-0-1000.0.0" gives five parts and "P-0-10" gives
            // three.
            s = stValue.Trim().Split(delim);
            bool bOk = true;
            if (s.Length == 5)
            {
                try
                {
                        if ((s[0].ToUpperInvariant() == "P") || (s[0].ToUpperInvariant() == "S"))
                        {
                            if (s[0].ToUpperInvariant() == "P")
                                P_or_S = true;
                            else
                                P_or_S = false;
                        }
                        else
                            bOk = false;
                        // TryParse results are ANDed, so one bad number makes the whole result 0.
                        // An "x" in the fourth part leaves block5 at 0 without failing.
                        bOk &= ushort.TryParse(s[1], out ActivityLevel);
                        bOk &= uint.TryParse(s[2], out element3);
                        if (s[3].ToLowerInvariant() != "x")
                            bOk &= uint.TryParse(s[3], out block5);
                        bOk &= uint.TryParse(s[4], out element4);
                    }
                catch
                {
                }
            }
            else
                if (s.Length == 3)
                {
                    try
                    {
                        if ((s[0].ToUpperInvariant() == "P") || (s[0].ToUpperInvariant() == "S"))
                        {
                            if (s[0].ToUpperInvariant() == "P")
                                P_or_S = true;
                            else
                                P_or_S = false;
                            bOk &= ushort.TryParse(s[1], out ActivityLevel);
                            bOk &= uint.TryParse(s[2], out element3);
                        }
                        else
                        {
                            // A three-part value not starting with P or S is read as
                            // element3.block5.element4, with "x" allowed for block5. Example:
                            // "10.x.2" gives element3 10 and element4 2.
                            bOk &= uint.TryParse(s[0], out element3);
                            if (s[1].ToLowerInvariant() != "x")
                                bOk &= uint.TryParse(s[1], out block5);
                            bOk &= uint.TryParse(s[2], out element4);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                    bOk = false;
            uint iValue = 0;
            if (bOk)
            {
                // Each field is masked before shifting, so values that are too large lose their
                // high bits. Example: "S-0-1000.0.0" gives 1000 (0x3E8), "P-0-10" gives 0x800A,
                // and "10.x.2" gives 0x2000A.
                iValue = (uint) ((ActivityLevel & 0x07) << 12) | (element3 & 0x0FFF) | ((block5 & 0xFF) << 24) | ((element4 & 0xFF) << 16);
                iValue |= (uint) (P_or_S ? 0x8000 : 0x0000);
            }
            return iValue;
        }

        /// <summary>
        /// Enters the address, type, offset und length of the mapped IO channel to the PLC_PRG parameter group
        /// </summary>
        /// <param name="conSMDevice"></param>
        /// <param name="uipnNoStandardMappings"></param>
        /// <param name="channels"></param>
        private void EnterMappedIOAddressStringIDN(ParamWriter pw, IConnector conSMDevice, uint uipnNoStandardMappings, IList<IoChannel> channels)
        {
            // Sercos counterpart of the CANopen entry filling. Channel identifiers and entry
            // values are compared as numbers, so differently formatted but equal IDNs still match.
            // Unmatched entries get an empty address and type.
            int iNumberMappings = 0;

            IConverterFromIEC iConvertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object oValue;
            TypeClass tc;
            try
            {
                iConvertFromIEC.GetInteger(conSMDevice.HostParameterSet.GetParameter((long)uipnNoStandardMappings).Value, out oValue, out tc);
                iNumberMappings = int.Parse(oValue.ToString());
            }
            catch
            {
            }

            // convert idn strings of channels to 32 bit values
            uint[] rgValues = new uint[channels.Count];
            // Channel identifiers are converted in order. A failure stops the loop, and every
            // later slot stays 0.
            try
            {
                for (int i = 0; i < channels.Count; i++)
                {
                    iConvertFromIEC.GetInteger(channels[i].sObject, out oValue, out tc);
                    rgValues[i] = uint.Parse(oValue.ToString());
                }
            }
            catch
            {
            }

            // LogicalDevice
            IParameter parameter = conSMDevice.HostParameterSet.GetParameter((long)DeviceParameter.LOGICALDEVICE);
            int iLogicalDevice = 0;
            if (parameter != null)
            {
                iConvertFromIEC.GetInteger(parameter.Value, out oValue, out tc);
                iLogicalDevice = int.Parse(oValue.ToString());
            }

            for (int i = 1; i <= iNumberMappings; i++)
            {
                IParameter parameterIndexSubIndex = conSMDevice.HostParameterSet.GetParameter(uipnNoStandardMappings + (10 * i) + (long)MappingTableParameter.INDEXSUBINDEX);
                if (parameterIndexSubIndex != null && parameterIndexSubIndex.Value.Length > 0)
                {
                    // Parsing the entry text gives the same packed form the channel keys were
                    // converted into, so the two can be compared directly.
                    uint uiIDN = sIIIParseIDN(parameterIndexSubIndex.Value);
                    int j = 0;
                    // Linear search for the first channel with an equal key. When j reaches the
                    // count there is no match.
                    while (j < channels.Count && rgValues[j] != uiIDN)
                        j++;
                    string s1 = "";
                    string s2 = "";
                    if (j < channels.Count)
                    {
                        s1 = channels[j].sMappedVar;
                        s2 = channels[j].sMapVarType;
                    }
                    SetAddress(pw, conSMDevice, uipnNoStandardMappings + (10 * i), s1);
                    SetVarType(pw, conSMDevice, uipnNoStandardMappings + (10 * i), s2);
                }
            }
        }
        #region initialization
        /// <summary>
        /// Returns the stub of the topmost ancestor of an object, or the object's own stub if it
        /// has no parent. It returns null for an empty GUID or an object that does not exist.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub metaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                // Parents are followed until one reports an empty parent GUID, which marks the
                // root.
                while (metaObjectStub.ParentObjectGuid != Guid.Empty)
                {
                    metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
                }
                return metaObjectStub;
            }
            return null;
        }

        /// <summary>
        /// Returns the position period only when the movement type is 0 and the period can be read.
        /// Any other movement type, or a missing or unreadable parameter, gives 0. Example:
        /// movement type 1 returns 0 whatever period is set.
        /// </summary>
        internal static double GetPositionPeriod(ParamAccessor parAcc)
        {
            if (parAcc.Contains(DeviceParameter.POSITIONPERIOD) && parAcc.Contains(DeviceParameter.MOVEMENTTYPE) && parAcc.GetLong(DeviceParameter.MOVEMENTTYPE) == 0)
            {
                bool haveIt = true;
                double result = parAcc.GetDouble(DeviceParameter.POSITIONPERIOD, ref haveIt);
                if (haveIt)
                {
                    return result;
                }
            }
            return 0;
        }
        /// <summary>
        /// Sets the scaling parameters of a writable drive device and recomputes its tech-unit
        /// ratio. Invalid arguments throw: a null device, a read-only device, no controller
        /// connector, missing scaling parameters, or a ratio out of range.
        /// </summary>
        public void ChangeDriveScalingSettings(IDeviceObject smDevice, uint uiScalingIncs, uint uiMotorTurns1, uint uiMotorTurns2, uint uiGearOutputTurns1, uint uiGearOutputTurns2, uint uiUnitsInApplication, bool bInvertDirection)
        {
            if (smDevice == null)
            {
                throw new ArgumentNullException("smDevice");
            }
            // The device must be opened for modification, because the writes below go straight
            // into its parameter set.
            if (smDevice.MetaObject == null || !smDevice.MetaObject.IsToModify)
            {
                throw new ArgumentException("smDevice is not writable");
            }
            IConnector child = GetChildConnector(smDevice);
            if (child == null)
            {
                throw new ArgumentException("smDevice has no child connector");
            }
            ParamAccessor parAcc = new ParamAccessor(child.HostParameterSet);
            // All nine parameters must exist before anything is computed, so a device that lacks
            // some of them is rejected without partial changes.
            if (!parAcc.Contains(DeviceParameter.INVERTDIRECTION) ||
                !parAcc.Contains(DeviceParameter.SCALINGINCS) || 
                !parAcc.Contains(DeviceParameter.SCALINGMOTORTURNS1) ||
                !parAcc.Contains(DeviceParameter.SCALINGMOTORTURNS2) ||
                !parAcc.Contains(DeviceParameter.SCALINGGEAROUTPUT1) ||
                !parAcc.Contains(DeviceParameter.SCALINGGEAROUTPUT2) ||
                !parAcc.Contains(DeviceParameter.SCALINGUNITS) ||
                !parAcc.Contains(DeviceParameter.RATIOTECHUNITSNUM) ||
                !parAcc.Contains(DeviceParameter.RATIOTECHUNITSDENOM))
            {
                throw new ArgumentException("Not a SoftMotion drive device");
            }

            // The position period enters the ratio calculation only when the movement type is 0,
            // as GetPositionPeriod returns 0 otherwise.
            double pos = GetPositionPeriod(parAcc);
            long ratioTechUnitsNum, ratioTechUnitsDenom;
            DeviceParameter.CreateRatioTechUnitsDrive(uiScalingIncs, uiMotorTurns1, uiMotorTurns2, uiGearOutputTurns1, uiGearOutputTurns2, uiUnitsInApplication, bInvertDirection, pos, parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), out ratioTechUnitsNum, out ratioTechUnitsDenom);
            // The numerator must be non-zero and in -2147483648 to 2147483646, and the denominator
            // must be in 1 to 4294967295. A zero or out-of-range result throws before any
            // parameter is changed.
            if (ratioTechUnitsNum == 0 || ratioTechUnitsDenom == 0 || ratioTechUnitsNum < -2147483648 || ratioTechUnitsNum >= 2147483647 || ratioTechUnitsDenom < 0 || ratioTechUnitsDenom > 4294967295)
            {
                throw new ArgumentOutOfRangeException("Invalid scaling");
            }

            // All writes happen after validation, so either every value is updated or none is.
            parAcc.SetLong          (DeviceParameter.SCALINGINCS, uiScalingIncs);
            parAcc.SetLong          (DeviceParameter.SCALINGMOTORTURNS1, uiMotorTurns1);
            parAcc.SetLong          (DeviceParameter.SCALINGMOTORTURNS2, uiMotorTurns2);
            parAcc.SetLong          (DeviceParameter.SCALINGGEAROUTPUT1, uiGearOutputTurns1);
            parAcc.SetLong          (DeviceParameter.SCALINGGEAROUTPUT2, uiGearOutputTurns2);
            parAcc.SetLong          (DeviceParameter.SCALINGUNITS, uiUnitsInApplication);
            parAcc.SetBool          (DeviceParameter.INVERTDIRECTION, bInvertDirection);
            parAcc.SetLong          (DeviceParameter.RATIOTECHUNITSNUM, ratioTechUnitsNum);
            parAcc.SetLong          (DeviceParameter.RATIOTECHUNITSDENOM, ratioTechUnitsDenom);
        }
        /// <summary>
        /// Returns the first controller-role connector, or null when the device has none. Later
        /// controller connectors are never considered.
        /// </summary>
        static IConnector GetChildConnector(IDeviceObject smDevice)
        {
            foreach (IConnector con in smDevice.Connectors)
            {
                if (con.ConnectorRole == ConnectorRole.Controller)
                {
                    return con;
                }
            }
            return null;
        }
        #endregion
        #region public API
        /// <summary>
        /// Tests membership in the SM drive list only; SML drives and encoders give false.
        /// </summary>
        public bool IsSMDriveModuleType(int iModuleType)
        {
            return s_sm_drive_moduletypes.Exists(t => t == iModuleType);
        }

        public bool IsSMEncoderModuleType(int iModuleType)
        {
            return s_sm_encoder_moduletypes.Exists(t => t == iModuleType);
        }

        public bool IsSMLDriveModuleType(int iModuleType)
        {
            return s_sml_drive_moduletypes.Exists(t => t == iModuleType);
        }

        /// <summary>
        /// Reads the ramp type of a drive device as the enum. It throws when the device is null,
        /// has no controller connector or lacks RAMPTYPE, and when the stored number is not a
        /// defined enum value.
        /// </summary>
        public EAxisRampType GetRampType(IDeviceObject smDevice)
        {
            if (smDevice == null)
            {
                throw new ArgumentNullException("smDevice");
            }
            IConnector child = GetChildConnector(smDevice);
            if (child == null)
            {
                throw new ArgumentException("smDevice has no child connector");
            }
            ParamAccessor parAcc = new ParamAccessor(child.HostParameterSet);
            if (!parAcc.Contains(DeviceParameter.RAMPTYPE))
            {
                throw new ArgumentException("Not a SoftMotion drive device");
            }
            int rampType = (int)parAcc.GetLong(DeviceParameter.RAMPTYPE);
            // Enum.IsDefined guards the cast, so an unknown stored number raises an exception
            // rather than producing an undefined enum value.
            if (Enum.IsDefined(typeof(EAxisRampType), rampType))
            {
                return (EAxisRampType)rampType;
            }
            throw new ArgumentOutOfRangeException("Ramp type is out of range");
        }
        #endregion
    }
}
