/*
 * Keeps the list of J1939 database files found in the database folder and the one marked as
 * default, and moves that choice to and from the connector's host parameter. LoadData reads the
 * stored file name, joins it to the database folder and looks up the matching entry in
 * DatabaseList. Reading DatabaseList resyncs it with the folder each time. Setting
 * DefaultDatabaseNode moves the IsDefaultDatabase flag onto the new node and raises change notices
 * for itself and the list. SaveData writes back only the file name of the chosen node.
 */
using _3S.ElreVia.DeviceEditor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;


namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class ManagerConfigModel : AbstractViewModel
    {
        private BindingList<ManagerPages.DatabaseNode> _databaseList = new BindingList<ManagerPages.DatabaseNode>();

        ManagerPages.DatabaseNode _defaultDataBaseNode;
        /// <summary>
        /// Through this setter only one node holds IsDefaultDatabase at a time, because the old
        /// node's flag is cleared before the new node's flag is set.
        /// </summary>
        public ManagerPages.DatabaseNode DefaultDatabaseNode
        {
            get { return _defaultDataBaseNode; }
            set
            {
                //change value of previous at DefaultDatabaseNode to false
                if (_defaultDataBaseNode != null)
                    _defaultDataBaseNode.IsDefaultDatabase = false;

                if (value != null)
                {
                    _defaultDataBaseNode = value;
                    _defaultDataBaseNode.IsDefaultDatabase = true;
                }
                NotifyPropertyChanged("DefaultDatabaseNode");
                RefreshDatabaseList();
            }
        }

        /// <summary>
        /// Each read removes cached entries whose files are gone and adds new ones, then returns a
        /// fresh list sorted by DisplayName, so a caller holding an earlier instance won't see
        /// later changes. Example: cached {B, A} and folder {A, C} drop B and add C, giving {A, C}.
        /// </summary>
        public BindingList<ManagerPages.DatabaseNode> DatabaseList
        {
            get
            {
                if (Directory.Exists(J1939Helper.GetDatabaseFolder()))
                {
                    List<ManagerPages.DatabaseNode> folderItems = J1939Helper.GetDatabases();
                    List<ManagerPages.DatabaseNode> deleteList = new List<ManagerPages.DatabaseNode>();

                    foreach (ManagerPages.DatabaseNode dataBase in _databaseList)
                    {
                        if (!folderItems.Contains(dataBase))
                            deleteList.Add(dataBase);
                    }

                    foreach (ManagerPages.DatabaseNode deletedItem in deleteList)
                        _databaseList.Remove(deletedItem);

                    foreach (ManagerPages.DatabaseNode addedItem in folderItems.Where(database => !_databaseList.Contains(database)))
                        _databaseList.Add(addedItem);

                    _databaseList = new BindingList<ManagerPages.DatabaseNode>(_databaseList.OrderBy(database => (database.DisplayName)).ToList<ManagerPages.DatabaseNode>());
                }
                else
                {
                    _databaseList = new BindingList<ManagerPages.DatabaseNode>(); //delete list
                }
                return _databaseList;
            }
        }

        /// <summary>
        /// Raising a change for DatabaseList makes bound views read the getter again, and that read
        /// is what picks up added or deleted files.
        /// </summary>
        public void RefreshDatabaseList()
        {
            NotifyPropertyChanged("DatabaseList");
        }

        public string PreInstalledDatabase
        {
            get;
            private set;
        }

        public override void LoadData(_3S.ElreVia.DeviceObject.IConnector con)
        {
            // Any exception while loading is swallowed, so a bad parameter leaves the model
            // without a new default instead of failing.
            try
            {
                if (con?.HostParameterSet != null)
                {
                    if (con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                    {
                        _3S.ElreVia.DeviceObject.IParameter iPar = con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME);
                        string DatabaseName = iPar.Value;
                        // The parameter's default value gives PreInstalledDatabase and its current
                        // value gives the chosen file, and both are joined to the database folder.
                        PreInstalledDatabase = Path.Combine(J1939Helper.GetDatabaseFolder(), iPar.DefaultValue);
                        string filePath = Path.Combine(J1939Helper.GetDatabaseFolder(), DatabaseName);
                        // If no listed file matches, item is null, and the setter then only clears
                        // the old node's flag.
                        ManagerPages.DatabaseNode item = DatabaseList.FirstOrDefault(database => database.Equals(new ManagerPages.DatabaseNode(filePath)));
                        DefaultDatabaseNode = item;
                    }
                }
            }
            catch
            { }
        }

        public override void SaveData(_3S.ElreVia.DeviceObject.IConnector con)
        {
            if (con?.HostParameterSet != null)
            {
                // Only the file name is stored, which matches LoadData rebuilding the path from
                // the folder, and an empty string is written when no default is set.
                if (con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                    con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value = DefaultDatabaseNode != null ? System.IO.Path.GetFileName(DefaultDatabaseNode.FilePath) : string.Empty;
            }
        }     
    }
}
