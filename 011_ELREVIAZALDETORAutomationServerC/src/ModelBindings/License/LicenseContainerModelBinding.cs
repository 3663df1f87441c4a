/*
 * Transfer shapes for license data: containers that hold device licenses, license and ticket
 * information, and results for each PLC. PlcLicenseContainerModelBinding maps long keys either to
 * lists of containers or to an error with parameters. PlcLicenseModelBinding groups
 * LicenseModelBinding entries under a PLC id and a container handle. The constructors fill only
 * identity and descriptive fields, and the remaining properties are set afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.License
{
    public class LicenseContainerModelBinding
    {
        public long Handle { get; set; }

        [Required]
        public string Description { get; set; }

        public bool IsHardDongle { get; set; }

        public IEnumerable<DeviceLicenseModelBinding> Licenses { get; set; }
    }

    public class DeviceLicenseModelBinding
    {
        /// <summary>
        /// Sets only the codes, company, description and name. ActivationTime and ExpirationTime
        /// stay at DateTime.MinValue, and the quantity and counters stay at zero, until they are
        /// assigned.
        /// </summary>
        public DeviceLicenseModelBinding(uint firmCode,
                                         uint productCode,
                                         string company,
                                         string description,
                                         string name)
        {
            FirmCode = firmCode;
            ProductCode = productCode;
            Company = company;
            Description = description;
            Name = name;
        }

        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public DateTime ActivationTime { get; set; }
        public string ActivationUrl { get; set; }
        public string Company { get; set; }

        [Required]
        public string Description { get; set; }

        public DateTime ExpirationTime { get; set; }
        public int LicenseQuantity { get; set; }

        [Required]
        public string Name { get; set; }

        public LicenseState State { get; set; }
        public uint UnitCounter { get; set; }
        public uint UsagePeriod { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a license created without a feature map carries ""
        /// rather than null.
        /// </summary>
        public string FeatureMap { get; set; } = string.Empty;
    }

    public class LicenseInformationModelBinding
    {
        public int LicenseId { get; set; }
        public string Name { get; set; }
        public bool CanBeActivated { get; set; }
        public IEnumerable<uint> FirmCodes { get; set; }

        /// <summary>
        /// Stores the firmCodes reference as given, so later changes to a collection passed in show
        /// through this object.
        /// </summary>
        public LicenseInformationModelBinding(int licenseId, string name, bool canBeActivated, IEnumerable<uint> firmCodes)
        {
            this.LicenseId = licenseId;
            this.Name = name;
            this.CanBeActivated = canBeActivated;
            this.FirmCodes = firmCodes;
        }
    }

    public class LicenseModelBinding
    {
        public string TicketId { get; set; }

        public int LicenseId { get; set; }

        public List<uint> FirmCodes { get; set; }

        /// <summary>
        /// The list is stored by reference, not copied.
        /// </summary>
        public LicenseModelBinding(string ticketId, int licenseId, List<uint> firmCodes)
        {
            TicketId = ticketId;
            LicenseId = licenseId;
            FirmCodes = firmCodes;
        }
    }

    public class LicensingErrorWithParameters
    {
        /// <summary>
        /// Json.NET builds the object through this constructor and passes the JSON error value to
        /// it. Error has no setter, so this constructor is the only way it gets set.
        /// </summary>
        [JsonConstructor]
        public LicensingErrorWithParameters(LicensingError error)
        {
            Error = error;
        }

        public LicensingError Error { get; }
        /// <summary>
        /// Settable, so Json.NET fills it after construction; it stays null when no parameters are
        /// present.
        /// </summary>
        public IDictionary<string, string> Parameters { get; set; }
    }

    public class PlcLicenseContainerModelBinding
    {
        /// <summary>
        /// Both dictionaries use long keys; this type does not stop the same key from appearing in
        /// both.
        /// </summary>
        public IDictionary<long, IList<LicenseContainerModelBinding>> LicenseContainers { get; set; }
        public IDictionary<long, LicensingErrorWithParameters> Errors { get; set; }
    }

    public class PlcLicenseModelBinding
    {
        public long PlcId { get; set; }

        public long Handle { get; set; }

        public IList<LicenseModelBinding> Licenses { get; set; }

        public PlcLicenseModelBinding(long plcId,
                                      long handle,
                                      IList<LicenseModelBinding> licenses)
        {
            PlcId = plcId;
            Handle = handle;
            Licenses = licenses;
        }
    }

    public class TicketInformationModelBinding
    {
        public string TicketId { get; set; }
        public string ReturnMessage { get; set; }
        public IEnumerable<LicenseInformationModelBinding> Licenses { get; set; }
        
        public TicketInformationModelBinding(string ticketId, string returnMessage, IEnumerable<LicenseInformationModelBinding> licenses)
        {
            TicketId = ticketId;
            ReturnMessage = returnMessage;
            Licenses = licenses;
        }
    }
}
