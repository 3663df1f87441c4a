// Stand-in for the maker's parameter library: a parameter file, its menus and their parameters,
// saved as plain XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Menus;

namespace FenveZa.Parameters.ParameterFile
{
    public class ParameterFile
    {
        private readonly List<FileMenu> _menus = new List<FileMenu>();

        public ParameterSerialisationOptions ParameterSerialisationOptions { get; set; }

        public IEnumerable<FileMenu> Menus => _menus;

        public void AddMenu(FileMenu menu) => _menus.Add(menu);

        /// <summary>Writes the menus with their parameters; a value outside its limits fails the save
        /// unless the options keep invalid values.</summary>
        public ParameterFileStatus SaveAs(string fileName)
        {
            bool keepInvalid = ParameterSerialisationOptions == ParameterSerialisationOptions.KeepInvalidValues;
            if (!keepInvalid && _menus.SelectMany(m => m.Parameters).Any(p => p.Default < p.Minimum || p.Default > p.Maximum))
                return ParameterFileStatus.InvalidValue;
            var document = new XElement("ParameterFile", _menus.Select(m => new XElement("Menu",
                new XAttribute("Number", m.Number), new XAttribute("Name", m.Name ?? ""), new XAttribute("Caption", m.Caption ?? ""),
                new XAttribute("Keypad", m.Keypad ?? ""), new XAttribute("Type", m.Type), new XAttribute("UserCustomised", m.IsUserCustomised),
                new XAttribute("Version", m.Version), new XAttribute("CRC", m.CRC),
                m.Parameters.Select(p => new XElement("Parameter",
                    new XAttribute("Menu", p.Menu), new XAttribute("Number", p.Number), new XAttribute("Name", p.Name ?? ""),
                    new XAttribute("Caption", p.Caption ?? ""), new XAttribute("Keypad", p.Keypad ?? ""), new XAttribute("Size", p.Size),
                    new XAttribute("Signed", p.Signed), new XAttribute("Minimum", p.Minimum), new XAttribute("Maximum", p.Maximum),
                    new XAttribute("Default", p.Default), new XAttribute("Precision", p.Precision), new XAttribute("Unit", p.UnitId),
                    new XAttribute("DisplayFormat", p.DisplayFormat), new XAttribute("Writeable", p.Writeable),
                    new XAttribute("PseudoReadOnly", p.PseudoReadOnly))))));
            try
            {
                document.Save(fileName);
                return ParameterFileStatus.Sucess;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return ParameterFileStatus.WriteFailed;
            }
        }
    }
}
