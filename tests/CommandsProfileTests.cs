using System.Linq;
using RalleRel;
using Xunit;
using XPlaneConnector.DataRefs;

namespace Tests
{
    /// <summary>Commands members through the aircraft profile, as Form1.SendCmd resolves them.</summary>
    public class CommandsProfileTests
    {
        [Fact]
        public void A340FuelPumpBecomesFuelOhpWritesOnlyOnA340()
        {
            string pump = Commands.FuelPumpLWing2OnTolis.Command;
            var actions = AircraftProfile.ResolveCommand(AircraftType.A340, pump);
            Assert.Equal(new[] { "AirbusFBW/FuelOHPArray[8]", "AirbusFBW/FuelOHPArray[9]" }, actions.Select(a => a.DataRef));
            Assert.All(actions, a => { Assert.Null(a.Command); Assert.Equal(1F, a.Value); });
            Assert.Null(AircraftProfile.ResolveCommand(AircraftType.A330, pump));
        }

        [Fact]
        public void WidebodyExtPowerBecomesAbPair()
        {
            // The A340 has no row of its own for it and falls through to the widebody table.
            foreach (var type in new[] { AircraftType.A330, AircraftType.A340 })
                Assert.Equal(new[] { "toliss_airbus/eleccommands/ExtPowAToggle", "toliss_airbus/eleccommands/ExtPowBToggle" },
                             AircraftProfile.ResolveCommand(type, Commands.ExtPowToggleTolis.Command).Select(a => a.Command));
        }
    }
}
