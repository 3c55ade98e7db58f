/*
 * Exposes a ModuleConfiguration as a plug-in unit system. The constructor creates eight
 * UnitAdapter instances, one per quantity, and all of them share the single configuration. Each
 * adapter forwards every call together with its quantity name, so the units follow a change of
 * system without being rebuilt. The configuration's UnitSystemChanged event is relayed as Changed
 * until Dispose removes the subscription. CurrentSystem maps the configuration's current system
 * name to the enum.
 */
namespace LineArrayPlugin
{
    internal class UnitSystemAdapter : IModule, S4.Plugin.Units.IUnitSystem, System.IDisposable
    {
        /// <summary>
        /// Binds one quantity name to the shared configuration and holds no unit state of its own.
        /// </summary>
        private class UnitAdapter : S4.Plugin.Units.IUnit
        {
            private readonly string quantity;
            private readonly ModuleConfiguration unitSystemManager;

            public UnitAdapter(string quantity, ModuleConfiguration unitSystemManager)
            {
                this.unitSystemManager = unitSystemManager;
                this.quantity = quantity;
            }

            public double ConvertToSI(double value)
            {
                return this.unitSystemManager.ToSI(this.quantity, value);
            }

            public double ConvertFromSI(double value)
            {
                return this.unitSystemManager.FromSI(this.quantity, value);
            }

            public string ToFormattedUnitString(double value)
            {
                return this.unitSystemManager.Format(this.quantity, value);
            }

            /// <summary>
            /// Any exception from Parse becomes null, not only format errors. Parse takes the text
            /// before the quantity, the reverse of the other calls, and its result is returned as
            /// is, with no ToSI call here.
            /// </summary>
            public double? TryParseToSI(string text)
            {
                double? result;
                try
                {
                    result = new double?(this.unitSystemManager.Parse(text, this.quantity));
                }
                catch (System.Exception)
                {
                    result = null;
                }
                return result;
            }

            /// <summary>
            /// Read from the configuration on each access, so it reflects the current system.
            /// </summary>
            public string Symbol
            {
                get
                {
                    return this.unitSystemManager.GetSymbol(this.quantity);
                }
            }
        }

        private readonly ModuleConfiguration unitSystemManager;
        private readonly S4.Plugin.Units.IUnit length;
        private readonly S4.Plugin.Units.IUnit area;
        private readonly S4.Plugin.Units.IUnit volume;
        private readonly S4.Plugin.Units.IUnit mass;
        private readonly S4.Plugin.Units.IUnit pressure;
        private readonly S4.Plugin.Units.IUnit temperature;
        private readonly S4.Plugin.Units.IUnit speed;
        private readonly S4.Plugin.Units.IUnit force;

        public S4.Plugin.Units.IUnit CurrentDefaultLength
        {
            get
            {
                return this.length;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultArea
        {
            get
            {
                return this.area;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultVolume
        {
            get
            {
                return this.volume;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultMass
        {
            get
            {
                return this.mass;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultPressure
        {
            get
            {
                return this.pressure;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultTemperature
        {
            get
            {
                return this.temperature;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultSpeed
        {
            get
            {
                return this.speed;
            }
        }

        public S4.Plugin.Units.IUnit CurrentDefaultForce
        {
            get
            {
                return this.force;
            }
        }

        public event System.Action Changed;

        /// <summary>
        /// The comparison is exact and case-sensitive, so any other name, such as "mks", throws
        /// NotSupportedException.
        /// </summary>
        public S4.Plugin.Units.UnitSystem CurrentSystem
        {
            get
            {
                string a = this.unitSystemManager.CurrentSystemName;
                if (a == "MKS")
                {
                    return S4.Plugin.Units.UnitSystem.MKS;
                }
                if (a == "US")
                {
                    return S4.Plugin.Units.UnitSystem.US;
                }
                throw new System.NotSupportedException();
            }
        }

        public UnitSystemAdapter(ModuleConfiguration unitSystemManager)
        {
            Guard.NotNull(unitSystemManager, "unitSystemManager");
            this.unitSystemManager = unitSystemManager;
            // Because it subscribes here, an instance keeps receiving UnitSystemChanged until
            // Dispose is called.
            this.unitSystemManager.UnitSystemChanged += this.OnUnitSystemChanged;
            // Each quantity string is passed unchanged to the configuration on every call and is
            // the only link between a unit and its quantity.
            this.length = new UnitSystemAdapter.UnitAdapter("Length", this.unitSystemManager);
            this.area = new UnitSystemAdapter.UnitAdapter("VenueArea", this.unitSystemManager);
            this.volume = new UnitSystemAdapter.UnitAdapter("VenueVolume", this.unitSystemManager);
            this.mass = new UnitSystemAdapter.UnitAdapter("SystemMass", this.unitSystemManager);
            this.pressure = new UnitSystemAdapter.UnitAdapter("AirPressure", this.unitSystemManager);
            this.temperature = new UnitSystemAdapter.UnitAdapter("Temperature", this.unitSystemManager);
            this.speed = new UnitSystemAdapter.UnitAdapter("SpeedOfSound", this.unitSystemManager);
            this.force = new UnitSystemAdapter.UnitAdapter("Force", this.unitSystemManager);
        }

        /// <summary>
        /// After Dispose the units still convert, but Changed is no longer raised.
        /// </summary>
        public void Dispose()
        {
            this.unitSystemManager.UnitSystemChanged -= this.OnUnitSystemChanged;
        }

        private void OnUnitSystemChanged()
        {
            EventHelper.Raise(this.Changed);
        }
    }
}
