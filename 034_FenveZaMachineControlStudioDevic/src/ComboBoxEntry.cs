/*
 * Defines named integer choices for combo boxes, with display text in Name and the stored setting
 * in Value. There are three groups: port choices plus None, remote axis drive types, and reset
 * modes. Values are unique only within a group, so Drive P1 and Digitax M754 both carry 2.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    public class ComboBoxEntry
    {
        public string Name { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// Returns Name, so any list control that renders its items through ToString shows the
        /// display text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Each getter builds a new instance on every read, so two reads are not reference-equal;
        /// compare Value instead. Values run from 2 for Drive P1 up to 9 for Slot3 P2.
        /// </summary>
        public static ComboBoxEntry DriveP1
        {
            get
            {
                return new ComboBoxEntry { Name = "Drive P1", Value = 2 };
            }
        }

        public static ComboBoxEntry DriveP2
        {
            get
            {
                return new ComboBoxEntry { Name = "Drive P2", Value = 3 };
            }
        }

        public static ComboBoxEntry Slot1P1
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot1 P1", Value = 4 };
            }
        }

        public static ComboBoxEntry Slot1P2
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot1 P2", Value = 5 };
            }
        }

        public static ComboBoxEntry Slot2P1
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot2 P1", Value = 6 };
            }
        }

        public static ComboBoxEntry Slot2P2
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot2 P2", Value = 7 };
            }
        }

        public static ComboBoxEntry Slot3P1
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot3 P1", Value = 8 };
            }
        }

        public static ComboBoxEntry Slot3P2
        {
            get
            {
                return new ComboBoxEntry { Name = "Slot3 P2", Value = 9 };
            }
        }

        /// <summary>
        /// None uses 99, outside the 2 to 9 port range, so it cannot collide with a port value.
        /// </summary>
        public static ComboBoxEntry None
        {
            get
            {
                return new ComboBoxEntry { Name = "None", Value = 99 };
            }
        }

        /// <summary>
        /// Unlike the getters above, these are single shared instances in public mutable fields,
        /// and Name and Value have public setters, so a change made through one reference is seen
        /// by every user.
        /// </summary>
        public static ComboBoxEntry Remote_Axis_M700 = new ComboBoxEntry { Name = "Unidrive M700", Value = 0 };
        public static ComboBoxEntry Remote_Axis_M750 = new ComboBoxEntry { Name = "Digitax M750", Value = 1 };
        public static ComboBoxEntry Remote_Axis_M754 = new ComboBoxEntry { Name = "Digitax M754", Value = 2 };

        /// <summary>
        /// Reset mode values 0 to 2 match the numeric suffix in each member name.
        /// </summary>
        public static ComboBoxEntry ResetMode_IncrementalReset0
        {
            get { return new ComboBoxEntry { Name = "Incremental Reset (Initialise to 0, reset on disable)", Value = 0 }; }
        }
        public static ComboBoxEntry ResetMode_Absolute1
        {
            get { return new ComboBoxEntry { Name = "Absolute (Use the encoder's absolute position)", Value = 1 }; }
        }
        public static ComboBoxEntry ResetMode_Incremental2
        {
            get { return new ComboBoxEntry { Name = "Incremental (Initialise to 0)", Value = 2 }; }
        }

    }
}
