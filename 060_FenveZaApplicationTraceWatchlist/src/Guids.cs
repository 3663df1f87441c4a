/*
 * Fixed identifiers for commands, the four global watch-list view factories, user and project
 * option keys, an input-assistant service and a watch-variable category. Three keys are kept both
 * as a string and as a Guid parsed from that same string, so the two forms cannot differ.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;

    internal static class Guids
    {
        public static readonly Guid AutoScaleCommand = new Guid("{8EF29A3C-DD9D-499F-8559-8A958EFD273E}");
        /// <summary>
        /// These four values are repeated as literal TypeGuid attributes on TraceWatchViewFactory1
        /// to TraceWatchViewFactory4, and each pair must stay identical; editing only one side
        /// makes them differ.
        /// </summary>
        public static readonly Guid GlobalWatchListViewFactory1 = new Guid("{B680E149-2944-4BE3-92B9-7587510A8D83}");
        public static readonly Guid GlobalWatchListViewFactory2 = new Guid("{44AA93C2-9FA4-489D-9FFD-95D23313A191}");
        public static readonly Guid GlobalWatchListViewFactory3 = new Guid("{01D5516E-7EC7-456B-A430-A4D2994772F6}");
        public static readonly Guid GlobalWatchListViewFactory4 = new Guid("{511D19A3-1227-4F57-BE14-A4ED48FBCEE3}");
        public static readonly Guid ResetToDefaultCommand = new Guid("{919D90B9-057B-475D-8375-A3390B89BB5F}");
        public static readonly Guid SetTextColorCommand = new Guid("{820E596B-D58D-44C9-8200-0CB770B6ECC5}");
        public static readonly Guid SetTraceColorCommand = new Guid("{E3C190E8-CB4D-49EA-AE9B-836BB68A7BE5}");
        public static readonly Guid ShowBinaryViewCommand = new Guid("{A6D50DD8-B60D-4FB6-A762-B858F11345EF}");
        public static readonly Guid ShowTraceGridCommand = new Guid("{272271D7-71EF-4A89-973A-46D91C38EEC2}");

        /// <summary>
        /// The string is the source, and the Guid below is parsed from it; a malformed string would
        /// make the Guid constructor throw when this class is first initialized.
        /// </summary>
        public static readonly string TraceWatchUserProjectOptionKeyString = "{339D6482-5AF0-4fe5-94C3-DD0657F146E4}";
        public static readonly Guid TraceWatchUserProjectOptionKey = new Guid(TraceWatchUserProjectOptionKeyString);

        public static readonly string TraceWatchUserOptionKeyString = "{52302583-8FFD-4BEE-8EFB-6847BD2E656D}";
        public static readonly Guid TraceWatchUserOptionKey = new Guid(TraceWatchUserOptionKeyString);

        public static readonly Guid InputAssistantService = new Guid("{D2F02EDB-8505-46AA-A9FA-C12B12910F74}");

        /// <summary>
        /// The Guid on the next line is built from this string, so both forms always hold the same
        /// value.
        /// </summary>
        public static readonly string DisplayModeOptionKeyString = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";
        public static readonly Guid DisplayModeOptionKeyKey = new Guid(DisplayModeOptionKeyString);

        public static readonly Guid WatchVariablesInputAssistantCategory = new Guid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}");
    }
}
