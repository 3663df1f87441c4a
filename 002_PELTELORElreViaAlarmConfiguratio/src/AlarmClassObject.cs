using System;
using System.Collections.Generic;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Class to store AlarmClass information (i.e. an AlarmClassObject).
    /// </summary>
    [TypeGuid("{B8B46F61-C7C1-4259-87E4-26FE674798F9}")]
    [StorageVersion("3.4.3.0")]
    internal class AlarmClassObject : AbstractAlarmClassObject, ILanguageModelProvider3, IHasExpression
    {

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AlarmClassLanguageModelData _alarmClassLanguageModelData = new AlarmClassLanguageModelData();

        /// <summary>
        /// Subscribes to signature changes of the language model so that call actions keep their
        /// additional parameter structure in step with a renamed or changed function block.
        /// </summary>
        public AlarmClassObject()
            : base()
        {
            APEnvironment.LanguageModelMgr.SignatureChanged += new SignatureChangedEventHandler(new WeakSignatureChangedHandler(this).OnSignatureChanged);
        }

        /// <summary>
        /// Forwards signature changes without keeping the alarm class reachable and detaches itself
        /// once the alarm class has been collected.
        /// </summary>
        private sealed class WeakSignatureChangedHandler
        {
            private readonly WeakReference _target;

            public WeakSignatureChangedHandler(AlarmClassObject target)
            {
                _target = new WeakReference(target);
            }

            public void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
            {
                AlarmClassObject target = _target.Target as AlarmClassObject;
                if (target != null)
                    target.OnSignatureChanged(sender, e);
                else
                    APEnvironment.LanguageModelMgr.SignatureChanged -= new SignatureChangedEventHandler(OnSignatureChanged);
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~AlarmClassObject()
        {
            // The constructor subscribes through a weak forwarder, which detaches itself on the next
            // event after this object is collected; this removal only matches a direct subscription.
            APEnvironment.LanguageModelMgr.SignatureChanged -= new SignatureChangedEventHandler(OnSignatureChanged);
        }

        #region Handling AdditionalParameterStructure
        /// <summary>
        /// Only function block signatures matter here; other POU types return at once without
        /// touching the alarm class.
        /// </summary>
        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            if (Operator.FunctionBlock == e.OldSignature.POUType)
            {
                bool bContinue = false;
                IAlarmNotificationAction[] notificationActions = this.NotificationActions;
                // The loop stops at the first call action that uses the old signature, so the
                // object is fetched for modification at most once per event.
                for (int i = 0; i < notificationActions.Length && !bContinue; i++)
                {
                    CallNotifiable callNotifiable = notificationActions[i].Executable as CallNotifiable;
                    if (callNotifiable != null)
                    {
                        bContinue = callNotifiable.UsesAdditionalParameterStructure(e.OldSignature);
                    }
                }

                // if we found a call notifiable referring to the renamed funt block,
                // we can modify the alarm class to update the AdditionalParameterStructure
                if (bContinue && _metaObject != null)
                {
                    IMetaObject metaObjectToModify = null;
                    try
                    {
                        // If this instance is already the modifiable copy it is changed directly;
                        // otherwise a modifiable copy is requested from the object manager.
                        if (_metaObject != null && _metaObject.IsToModify)
                        {
                            metaObjectToModify = _metaObject;
                        }
                        else
                        {
                            // A failure to obtain the modifiable object is swallowed, and the
                            // alarm class is then left unchanged.
                            metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                        }
                    }
                    catch (Exception) { }

                    // save changes within alarm class
                    if (metaObjectToModify != null)
                    {
                        // The changes go to the modifiable copy, not to this instance, and are
                        // stored with SetObject below.
                        IAlarmClassObject aco = (IAlarmClassObject)metaObjectToModify.Object;
                        foreach (IAlarmNotificationAction actionToChange in aco.NotificationActions)
                        {
                            CallNotifiable callNotifiable = actionToChange.Executable as CallNotifiable;
                            // Every call action on the copy is checked again, since the scan above
                            // stopped at the first match.
                            if (callNotifiable != null && callNotifiable.UsesAdditionalParameterStructure(e.OldSignature))
                                callNotifiable.UpdateAdditionalParameterStructure(e.OldSignature, e.NewSignature);
                        }
                        // Writes the modified copy back so that the updated parameter structures
                        // take effect in the project.
                        APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true/*bModifyObject*/, null);
                    }
                }
            }
        }

        #endregion

        public override Guid Namespace
        {
            get { return Guids.ALARM_CLASS_NAMESPACE; }
        }

        #region ILanguageModelProvider2 Members

        /// <summary>
        /// Returns the language model.
        /// </summary>
        /// <param name="codeTables">Code tables needed for the language model. Each table is identified by a language model type.</param>
        public virtual string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            return this.DoGetLanguageModel(codeTables);
        }

        /// <summary>
        /// Returns false.
        /// </summary>
        public virtual bool NeedsContextForLanguageModelProvision { get { return false; } }



        /// <summary>
        /// Returns the language model. Code tables are not supported, use <see cref="GetLanguageModel2(out List&lt;List&lt;string&gt;&gt;)"/>.
        /// </summary>
        public virtual string GetLanguageModel()
        {
            return this.DoGetLanguageModel(null);
        }

        /// <summary>
        /// This reads _metaObject without a null check, so it needs an alarm class that is attached
        /// to a meta object.
        /// </summary>
        private string DoGetLanguageModel(List<List<string>> codeTables)
        {
            // Tells the event listener about the alarm object before code is generated; the object
            // guid is passed twice.
            EventListener.CheckVisuRelevantAlarmObjectChanged(this.GetType(), _metaObject.ProjectHandle, _metaObject.ObjectGuid, _metaObject.ObjectGuid);
            AlarmClassSTCodeGenerator clGenerator = new AlarmClassSTCodeGenerator(this);
            return clGenerator.GetLanguageModel(codeTables);
        }

        internal AlarmClassLanguageModelData LanguageModelData { get { return _alarmClassLanguageModelData; } }

        /// <summary>
        /// Returns the message guid pragma which has to be placed in front of all alarm class instances in the programming system.
        /// </summary>
        internal string MessageGuidPragma
        {
            get
            {
                Guid messageGuid = Guid.Empty;
                if (_metaObject != null)
                    messageGuid = _metaObject.ObjectGuid;
                // Doubled braces in the format string produce literal braces, for example
                // "{nobp}{messageguid '<guid>'}" followed by a newline.
                return string.Format("{{nobp}}{{messageguid '{0}'}}\n", messageGuid);
            }
        }

        #endregion

        /// <summary>
        /// Gets the fonts of the display options.
        /// If the given application is not null the visu classes are also searched in the application folder.
        /// </summary>
        /// <param name="alarmClasses">Alarm classes</param>
        /// <param name="iPrimaryProjectHandel">Project handle of the primary project. If 0 only the alarm classes are returned.</param>
        /// <param name="guidApplication">Guid of the application to compile.</param>
        /// <returns>List of fonts or null if none were found.</returns>
        internal static ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions(ICollection<IObject> alarmClasses, int iPrimaryProjectHandel, Guid guidApplication)
        {
            // The dictionary acts as a set: only its keys are used, so a font shared by several
            // classes is returned once.
            Dictionary<IAlarmFontDescription, object> retVal = new Dictionary<IAlarmFontDescription, object>();
            foreach (IObject obj in alarmClasses)
            {
                AlarmClassObject alarmClass = obj as AlarmClassObject;
                if (alarmClass != null)
                {
                    ICollection<IAlarmFontDescription> list = alarmClass.GetFontsOfDisplayOptions(iPrimaryProjectHandel, guidApplication);
                    if (list != null)
                    {
                        foreach (IAlarmFontDescription fd in list)
                        {
                            object unusedValue = null;
                            if (!retVal.TryGetValue(fd, out unusedValue))
                            {
                                retVal.Add(fd, null);
                            }
                        }
                    }
                }
            }
            // Despite the summary, the result is never null; it is empty when no fonts are found.
            return retVal.Keys;
        }

        /// <summary>
        /// Gets the fonts used in the display options.
        /// </summary>
        /// <param name="iPrimaryProjectHandel">Project handle of the primary project. If 0 only the alarm classes are returned.</param>
        /// <param name="guidApplication">Guid of the application to compile.</param>
        /// <returns>List of fonts or null if none were found.</returns>
        private ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions(int iPrimaryProjectHandel, Guid guidApplication)
        {
            List<IAlarmFontDescription> retVal = null;
            Dictionary<IAlarmFontDescription, object> foundFonts = new Dictionary<IAlarmFontDescription, object>();

            // The default font is added first, so the check below never finds the dictionary empty
            // and the method never returns null.
            AlarmFontDescription alarmFontDescription = new AlarmFontDescription("Arial", 12f, 0);
            foundFonts.Add(alarmFontDescription, null);

            AlarmState[] alarmStates = new AlarmState[] { AlarmState.Reset, AlarmState.Confirmed, AlarmState.Disappeared, AlarmState.Appeared };
            foreach (AlarmState state in alarmStates)
            {
                IDisplayOptions displayOptions = GetDisplayOptions(state);
                // States with no display options or no font name add nothing beyond the default
                // font.
                if (displayOptions != null && !string.IsNullOrEmpty(displayOptions.FontName))
                {
                    AlarmFontDescription alarmFontDescriptionOption = new AlarmFontDescription(displayOptions.FontName,
                        displayOptions.FontSize, (int)displayOptions.Style);

                    // Duplicates are detected through the Equals and GetHashCode of
                    // AlarmFontDescription.
                    if (!foundFonts.ContainsKey(alarmFontDescriptionOption))
                    {
                        foundFonts.Add(alarmFontDescriptionOption, null);
                    }
                }
            }

            if (0 < foundFonts.Count)
            {
                retVal = new List<IAlarmFontDescription>();
                retVal.AddRange(foundFonts.Keys);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the images used in the display options.
        /// If the given application is not null the visu classes are also searched in the application folder.
        /// </summary>
        /// <param name="alarmClasses">Alarm classes</param>
        /// <param name="iPrimaryProjectHandel">Project handle of the primary project. If 0 only the alarm classes are returned.</param>
        /// <param name="guidApplication">Guid of the application to compile.</param>
        /// <returns>List of referenced image pools or null if none were found.</returns>
        internal static ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions(ICollection<IObject> alarmClasses, int iPrimaryProjectHandel, Guid guidApplication)
        {
            // the result, a collection of IReferencedImagePools
            Dictionary<String, IReferencedImagePool> retVal = new Dictionary<string, IReferencedImagePool>();

            // we need to collect all picture items from the different alarm classes
            foreach (IObject obj in alarmClasses)
            {
                AlarmClassObject alarmClass = obj as AlarmClassObject;
                if (alarmClass != null)
                {
                    ICollection<IReferencedImagePool> collection = alarmClass.GetImagePoolsReferencedByDisplayOptions(iPrimaryProjectHandel, guidApplication);

                    if (collection != null)
                    {
                        // collection of referenced imag pools of the alarm class
                        IReferencedImagePool refIPToFind = null;
                        foreach (IReferencedImagePool refIP in collection)
                        {
                            if (retVal.TryGetValue(refIP.ImagePoolName, out refIPToFind))
                            {
                                refIPToFind.AddItemsIfNotExisting(refIP);
                            }
                            else
                            {
                                retVal.Add(refIP.ImagePoolName, refIP);
                            }
                        }

                    }
                }
            }
            // Like the font collection, this result is never null and may be empty.
            return retVal.Values;
        }

        /// <summary>
        /// Gets the images used in the display options.
        /// If the given application is not null the visu classes are also searched in the application folder.
        /// </summary>
        /// <param name="iPrimaryProjectHandel">Project handle of the primary project. If 0 only the alarm classes are returned.</param>
        /// <param name="guidApplication">Guid of the application to compile.</param>
        /// <returns>List of referenced image pools or null if none were found.</returns>
        private ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions(int iPrimaryProjectHandel, Guid guidApplication)
        {
            List<IReferencedImagePool> result = null;
            Dictionary<String, IAlarmClassObject> foundImages = new Dictionary<String, IAlarmClassObject>();

            AlarmState[] alarmStates = new AlarmState[] { AlarmState.Reset, AlarmState.Confirmed, AlarmState.Disappeared, AlarmState.Appeared };
            foreach (AlarmState state in alarmStates)
            {
                IDisplayOptions displayOptions = GetDisplayOptions(state);
                if (displayOptions != null
                    && !string.IsNullOrEmpty(displayOptions.BitmapID)
                    && !foundImages.ContainsKey(displayOptions.BitmapID))
                {
                    // Only the first occurrence of a bitmap ID is kept; the value stored is always
                    // this alarm class.
                    foundImages.Add(displayOptions.BitmapID, this);
                }
            }

            if (0 < foundImages.Count)
            {
                // create a collection of ReferencedImagePools
                Dictionary<string, ReferencedImagePool> pools = new Dictionary<string, ReferencedImagePool>();

                // getting typeof(IImagePoolObject) from all application folders of all sub-projcts
                List<IObject> allImagePools = APEnvironment.ObjectMgrUtilities.GetAllObjects(iPrimaryProjectHandel, typeof(IImagePoolObject),
                    guidApplication);
                Dictionary<string, IImagePoolObject> imagePools = new Dictionary<string, IImagePoolObject>();

                if (allImagePools != null)
                {
                    // only collect the first image pool with the same name
                    foreach (IObject ipo in allImagePools)
                    {
                        IImagePoolObject ip = ipo as IImagePoolObject;
                        // Pools with the same name in other projects are ignored, so the first
                        // pool found wins.
                        if (ip != null && !imagePools.ContainsKey(ip.MetaObject.Name))
                        {
                            imagePools.Add(ip.MetaObject.Name, ip);
                        }
                    }
                }

                IImagePoolObject globalImagePoolObject = null;
                List<IObject> collectionOfGlobalImagePools = APEnvironment.ObjectMgrUtilities.GetAllObjects(iPrimaryProjectHandel, typeof(IGlobalImagePoolObject));
                // The global image pool is used only when exactly one is found; with none or
                // several, IDs without a pool prefix are dropped.
                if (collectionOfGlobalImagePools != null && 1 == collectionOfGlobalImagePools.Count)
                {
                    globalImagePoolObject = collectionOfGlobalImagePools[0] as IImagePoolObject;
                }

                foreach (KeyValuePair<string, IAlarmClassObject> foundImage in foundImages)
                {
                    string strRemainder = foundImage.Key;   // the strId may consist of: alarmclass.image or image
                    IAlarmClassObject alarmClass = foundImage.Value;

                    // return values if separation successful
                    string strImageID = null;
                    string strImagePoolName = null;
                    IImagePoolObject poolObject = null;

                    // separation
                    string[] pointSeparatedStrings = strRemainder.Split('.');
                    if (1 == pointSeparatedStrings.Length)
                    {
                        // => image
                        poolObject = globalImagePoolObject;
                        strImageID = strRemainder;
                        // The global pool is stored under the name "GlobalImagePool", so a pool
                        // object with that name could share its entry in the dictionary.
                        strImagePoolName = "GlobalImagePool";
                    }
                    else if (2 == pointSeparatedStrings.Length)
                    {
                        // => alarmclass.image
                        strImagePoolName = pointSeparatedStrings[0];
                        strImageID = pointSeparatedStrings[1];
                        imagePools.TryGetValue(strImagePoolName, out poolObject);
                    }

                    // IDs with an empty part, such as ".img", or with an unknown pool are skipped
                    // without notice.
                    if (poolObject != null && !String.IsNullOrEmpty(strImageID) && !String.IsNullOrEmpty(strImagePoolName))
                    {
                        IImagePoolItem ipi = poolObject.GetImagePoolItemFromID(strImageID);
                        if (ipi != null)
                        {
                            ReferencedImagePool pool = null;
                            if (!pools.TryGetValue(strImagePoolName, out pool))
                            {
                                pool = new ReferencedImagePool(poolObject);
                                pools.Add(strImagePoolName, pool);

                            }
                            // Each image is added once per pool, even when several states use it.
                            if (!pool.ContainsImage(strImageID))
                            {
                                pool.Add(ipi, alarmClass);
                            }
                        }
                    }
                }

                if (0 < pools.Count)
                {
                    result = new List<IReferencedImagePool>();
                    result.AddRange(pools.Values);
                }
            }

            return result;
        }

        /// <summary>
        /// Additional implementation to reset <see cref="AlarmClassLanguageModelData"/>.
        /// </summary>
        public override void UpdateGuids()
        {
            _alarmClassLanguageModelData = new AlarmClassLanguageModelData();
            base.UpdateGuids();
        }

        #region IHasExpression Members

        /// <summary>
        /// Collects all the expressions to be evaluated from the Alarm Class's NotificationAction.
        /// </summary>
        /// <returns>ICollection<String> of all expressions to be evaluated</returns>
        public ICollection<String> DetermineExpressions()
        {
            List<String> list = new List<String>();
            IAlarmNotificationAction[] acts = NotificationActions;
            if (acts != null && acts.Length > 0)
            {
                for (int i = 0; i < acts.Length; i++)
                {
                    IHasExpression executable = acts[i] as IHasExpression;
                    if (executable != null)
                        list.AddRange(executable.DetermineExpressions());
                }
            }
            return list;
        }

        #endregion
    }
}
