namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum IOFGTypeIO_type
    {
        [XmlEnumAttribute("Digital Input")]
        DigitalInput,
        [XmlEnumAttribute("Digital Output")]
        DigitalOutput,
        [XmlEnumAttribute("Analog Input")]
        AnalogInput,
        [XmlEnumAttribute("Analog Output")]
        AnalogOutput,
        Counter,
        [XmlEnumAttribute("Complex Protocol")]
        ComplexProtocol,
        [XmlEnumAttribute("Sub bus Master")]
        SubbusMaster,
        [XmlEnumAttribute("Sub bus Slave")]
        SubbusSlave,
        [XmlEnumAttribute("Safety Output")]
        SafetyOutput,
        [XmlEnumAttribute("Safety Input")]
        SafetyInput,
        [XmlEnumAttribute("PLC-Module")]
        PLCModule,
        [XmlEnumAttribute("Motor Starter")]
        MotorStarter,
        PWM,
        Positioning,
        Passive,
        Unknown,
        [XmlEnumAttribute("IO Bus Coupler")]
        IOBusCoupler,
        [XmlEnumAttribute("SMP IO")]
        SMPIO,
    }
}
