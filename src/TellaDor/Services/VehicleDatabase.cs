/*
 * Reads every Vehicle element of the XML file once, in the constructor, into a dictionary keyed by
 * its Id attribute; GetById only looks up. Each entry keeps the Type text and the RPMType parsed
 * into HudData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The vehicles the user can drive, read by id from configuration/data/Vehicles.xml.
    /// </summary>
    public class VehicleDatabase
    {
        private readonly Dictionary<int, UserVehicleHelper> _vehicles;

        public VehicleDatabase()
        {
            // A duplicate or missing Id throws here, as does an RPMType text that names no RPMType
            // value, since Enum.Parse is case-sensitive.
            _vehicles = XDocument.Load($"{Application.dataPath}/configuration/data/Vehicles.xml").Root
                .Elements("Vehicle")
                .ToDictionary(e => (int) e.Attribute("Id"), e => new UserVehicleHelper
                {
                    Type = (string) e.Attribute("Type"),
                    HudData = new HudData { RPMType = Enum.Parse<RPMType>((string) e.Attribute("RPMType")) }
                });
        }

        public UserVehicleHelper GetById(int id)
        {
            // An unknown id throws KeyNotFoundException.
            return _vehicles[id];
        }

        public class UserVehicleHelper
        {
            public string Type;
            public HudData HudData;

            public bool IsBus()
            {
                return Type == "Bus";
            }
        }

        /// <summary>
        /// How the dashboard draws the vehicle.
        /// </summary>
        public class HudData
        {
            public RPMType RPMType;
        }
    }
}
