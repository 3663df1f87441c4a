namespace FenveZa.ElreVia.Comms.Trips
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using CommsServer;
    using FenveZa.ElreVia.Plugins.Common.Data;

    /// <summary>
    /// Structure containing Trip data details.
    /// </summary>
    public struct TripData
    {
        /// <summary>
        /// Gets the associated option's option code.
        /// </summary>
        public int OptionCode { get; private set; }

        /// <summary>
        /// Gets the unique ID of the trip.
        /// </summary>
        public int TripId { get; private set; }

        /// <summary>
        /// Gets the caption of the trip.
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the trip has any sub-trips associated with it.
        /// </summary>
        public bool HasSubTrip
        {
            // Null means no sub-trip list was built; an empty but non-null list still reports
            // true.
            get { return SubTrips != null; }
        }

        /// <summary>
        /// Gets the associated sub-trips for this trip.
        /// </summary>
        public IEnumerable<TripData> SubTrips { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TripData"/> struct.
        /// </summary>
        /// <param name="id">The trip id.</param>
        /// <param name="caption">The trip caption.</param>
        /// <param name="optioncode">The option code of the associated option.</param>
        /// <param name="subtrips">The sub-trips this trip contains.</param>
        public TripData(
            int id,
            string caption,
            int optioncode,
            IEnumerable<TripData> subtrips)
            : this()
        {
            // The chained this() call is required because a struct with auto-properties must be
            // fully assigned before its setters can run.
            this.TripId = id;
            this.Caption = caption;
            this.SubTrips = subtrips;
            this.OptionCode = optioncode;
        }
    }

    /// <summary>
    /// This class encapsulates all the trip data collection.
    /// </summary>
    public class TripDataCollection
    {
        /// <summary>
        /// Store the list of trip values, indexed by its trip code.
        /// </summary>
        private Dictionary<int, TripData> _tripData;

        /// <summary>
        /// Gets the device id for this collection.
        /// </summary>
        public string DeviceId { get; private set; }

        /// <summary>
        /// Retrieve the trip information for a requested trip code.
        /// </summary>
        /// <param name="tripId">The trip code to retrieve the trip information for.</param>
        /// <returns>A set of trip data containing trip information details.</returns>
        public TripData GetTripInfo(int tripId)
        {
            if (_tripData.ContainsKey(tripId))
            {
                return _tripData[tripId];
            }

            // A missing trip returns the default struct, with TripId 0, a null Caption and no
            // sub-trips, rather than throwing.
            return default(TripData);
        }

        /// <summary>
        /// Retrieve the caption for the trip code.
        /// </summary>
        /// <param name="tripId">The trip code to retrieve the caption for.</param>
        /// <returns>The caption that represents the trip.</returns>
        public string GetCaption(int tripId)
        {
            if (_tripData.ContainsKey(tripId))
            {
                return _tripData[tripId].Caption;
            }

            return string.Empty;
        }

        /// <summary>
        /// Retrieve the caption for the sub trip.
        /// </summary>
        /// <param name="tripId">The trip id that the sub trip belongs to.</param>
        /// <param name="subtripId">The sub trip id.</param>
        /// <param name="optioncode">The option code within.</param>
        /// <returns>The caption that represents the sub trip.</returns>
        public string GetCaption(int tripId, int subtripId, int optioncode)
        {
            if (_tripData.ContainsKey(tripId))
            {
                var maintrip = _tripData[tripId];
                if (maintrip.HasSubTrip)
                {
                    // If no sub-trip matches both id and option code, FirstOrDefault yields the
                    // default struct and its Caption is null, not empty.
                    return maintrip.SubTrips.FirstOrDefault(
                        t => t.TripId == subtripId && t.OptionCode == optioncode).Caption;
                }
            }

            // Returned both for an unknown trip and for a trip without sub-trips, so callers
            // cannot tell the two apart.
            return string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TripDataCollection"/> class.
        /// </summary>
        /// <param name="deviceId">The device id of with which this collection's data represents.</param>
        public TripDataCollection(string deviceId)
        {
            this.DeviceId = deviceId;
            _tripData = new Dictionary<int, TripData>();
            // Loading happens in the constructor, so a missing or malformed file throws from
            // construction.
            this.LoadFromXml(AdditionalDeviceDataManager.GetFilePath(deviceId, KnownDataFiles.TripData));
        }

        /// <summary>
        /// Loads the XML trip file and stores the value internally for usage.
        /// </summary>
        /// <param name="path">The file path to load the trip data XML from.</param>
        private void LoadFromXml(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Trip Data Source Not Found.");
            }

            // Any missing level below (Root, Languages, Language, Mnemonic) leaves the collection
            // empty without an error.
            var doc = XDocument.Load(path);
            if (doc.Root != null)
            {
                var languages = doc.Root.Element("Languages");
                if (languages != null)
                {
                    // Only the first Language element is read; any later languages are ignored.
                    var lang = languages.Element("Language");
                    if (lang != null)
                    {
                        // Text items are keyed by their Id attribute; a duplicate Id throws here,
                        // and an element without Id throws when the attribute is cast to int.
                        var textItems = lang.Elements().Select(
                            e => new EnumItem { Value = (int)e.Attribute("Id"), Caption = e.Value }).ToDictionary(
                            m => m.Value, m => m);

                        /* MainTrip is the node which contains the main trips and their caption indexed
                         * to the XML textitem file.
                         */
                        var mainTrip = doc.Root.Element("Mnemonic");
                        if (mainTrip != null)
                        {
                            // This is lazy, so a Caption index missing from textItems only throws
                            // when the query is enumerated in ToDictionary.
                            var maintrips =
                                mainTrip.Elements().Select(
                                    e =>
                                    new EnumItem
                                        {
                                            Value = int.Parse(e.Attribute("Value").Value),
                                            Caption = textItems[int.Parse(e.Attribute("Caption").Value)].Caption
                                        });
                            // A duplicate trip Value throws, which aborts the whole load.
                            var maintripdict = maintrips.ToDictionary(m => m.Value, m => m);
                            var drivesubtrips =
                                new Dictionary<int, IEnumerable<EnumItem>>();
                            var optionsubtrips =
                                new Dictionary<int, IEnumerable<EnumItem>>();

                            // Collect the drive subtrips
                            var subtrip = doc.Root.Element("DriveSubTrips");
                            if (subtrip != null)
                            {
                                foreach (var item in subtrip.Elements())
                                {
                                    // The Select is deferred: parsing and caption lookup run only
                                    // when AddDriveSubTrips enumerates it, and two entries with
                                    // the same DriveTripCode throw on Add.
                                    drivesubtrips.Add(
                                        int.Parse(item.Attribute("DriveTripCode").Value),
                                        item.Elements().Select(
                                            e =>
                                            new EnumItem
                                                {
                                                    Value = int.Parse(e.Attribute("Value").Value),
                                                    Caption =
                                                        textItems[
                                                            int.Parse(e.Attribute("Caption").Value)].Caption
                                                }));
                                }
                            }

                            // Collect the option subtrips
                            subtrip = doc.Root.Element("OptionSubTrips");
                            if (subtrip != null)
                            {
                                foreach (var item in subtrip.Elements())
                                {
                                    // Each OptionCode must be unique, because Add throws on a
                                    // duplicate key.
                                    optionsubtrips.Add(
                                        int.Parse(item.Attribute("OptionCode").Value),
                                        item.Elements().Select(
                                            e =>
                                            new EnumItem
                                                {
                                                    Value = int.Parse(e.Attribute("Value").Value),
                                                    Caption =
                                                        textItems[
                                                            int.Parse(e.Attribute("Caption").Value)].Caption
                                                }));
                                }
                            }

                            foreach (var main in maintripdict)
                            {
                                // main.Key represents Trip Code
                                if (main.Key == 202 || main.Key == 207 || main.Key == 212 || main.Key == 252)
                                {
                                    /* These are the trips that take their sub-trips from the installed options. */
                                    this._tripData.Add(
                                        main.Key,
                                        new TripData(
                                            main.Key, main.Value.Caption, 0, AddOptionSubTrips(optionsubtrips)));
                                }
                                else if (drivesubtrips.ContainsKey(main.Key))
                                {
                                    /* This are the trips that's subtrip exists when the subtrip exists on the
                                     * Drive ID.
                                     */
                                    this._tripData.Add(
                                        main.Key,
                                        new TripData(
                                            main.Key, main.Value.Caption, 0, AddDriveSubTrips(drivesubtrips[main.Key])));
                                }
                                else
                                {
                                    // Generic trip with no sub-trips.
                                    this._tripData.Add(
                                        main.Key, new TripData(main.Key, main.Value.Caption, 0, null));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds drive specified sub-trips to the trip.
        /// </summary>
        /// <param name="driveSubTrips">The enumerable of items.</param>
        /// <returns>A fully compiled, enumerable, of trip data.</returns>
        private static IEnumerable<TripData> AddDriveSubTrips(IEnumerable<EnumItem> driveSubTrips)
        {
            var datalist = new List<TripData>();

            foreach (var item in driveSubTrips)
            {
                // Materialising into a list runs the deferred XML query once, so later lookups do
                // not re-parse the attributes.
                datalist.Add(new TripData(item.Value, item.Caption, 0, null));
            }

            return datalist;
        }

        /// <summary>
        /// Adds the option specified sub-trips to the trip.
        /// </summary>
        /// <param name="optionsubtrips">The enumerable of items.</param>
        /// <returns>A fully compiled, enumerable, of trip data.</returns>
        private static IEnumerable<TripData> AddOptionSubTrips(Dictionary<int, IEnumerable<EnumItem>> optionsubtrips)
        {
            var datalist = new List<TripData>();

            foreach (var options in optionsubtrips)
            {
                foreach (var trip in options.Value)
                {
                    // The option code is kept on each sub-trip so that one sub-trip id can appear
                    // under several options and still be told apart by GetCaption.
                    datalist.Add(new TripData(trip.Value, trip.Caption, options.Key, null));
                }
            }

            return datalist;
        }

        /// <summary>
        /// Structure containing enumerator item details.
        /// </summary>
        internal class EnumItem
        {
            /// <summary>
            /// Gets or sets the value of the item.
            /// </summary>
            internal int Value { get; set; }

            /// <summary>
            /// Gets or sets the item's caption.
            /// </summary>
            internal string Caption { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="EnumItem"/> class.
            /// </summary>
            internal EnumItem()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EnumItem"/> class.
            /// </summary>
            /// <param name="value">The value of the item.</param>
            /// <param name="caption">The enum's caption.</param>
            internal EnumItem(int value, string caption)
            {
                this.Value = value;
                this.Caption = caption;
            }
        }
    }
}
