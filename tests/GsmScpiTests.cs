/*
 * Tests the mode's SCPI tree through the replies of Execute. It covers long, short and lower-case
 * headers, and the error strings for unknown headers, bad values and conflicts. It also covers the
 * range of compressed trace-data commands, the preselector-center command and the noise-floor
 * setting. Each test starts its own mode.
 */
using System.Linq;
using Agilent.SA.GSM;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Xunit;

namespace GsmTests
{
    public class GsmScpiTests : Analyzer
    {
        /// <summary>
        /// The reply, not an exception, that Execute gives for a header the tree does not define.
        /// </summary>
        private const string UndefinedHeader = "-113,\"Undefined header\"";

        [Fact]
        public void SharedParametersAreSetAndQueriedInLongOrShortFormAndAnyCase()
        {
            GsmApplication mode = Start();

            // Set commands reply empty; the optional SENSe node and the leading colon can both be
            // left out.
            Assert.Equal("", mode.ScpiTree.Execute(":SENSe:RADio:DEVice MS"));
            Assert.Equal("MS", mode.ScpiTree.Execute(":RAD:DEV?"));
            Assert.Equal("", mode.ScpiTree.Execute(":sens:chan:arfc 10"));
            Assert.Equal("10", mode.ScpiTree.Execute(":SENS:CHAN:ARFCn?"));
            Assert.Equal("10", mode.ScpiTree.Execute("CHANnel:ARFC?"));
        }

        [Fact]
        public void BadCommandsAnswerAnErrorAndChangeNothing()
        {
            GsmApplication mode = Start();

            Assert.Equal(UndefinedHeader, mode.ScpiTree.Execute(":BOGus?"));
            // DEVic is neither the short DEV nor the long DEVice form, so it is an undefined
            // header.
            Assert.Equal(UndefinedHeader, mode.ScpiTree.Execute(":RAD:DEVic MS"));
            // -224 comes back both for an enum value outside the list and for a missing value.
            Assert.StartsWith("-224,", mode.ScpiTree.Execute(":RAD:DEV XYZ"));
            Assert.StartsWith("-224,", mode.ScpiTree.Execute(":CHAN:ARFC"));
            Assert.Equal("-221,\"Settings conflict\"", mode.ScpiTree.Execute(":RAD:PSH WIDE"));
            // None of the rejected commands changed the device, ARFCN or pulse shape.
            Assert.Equal("BTS|1|NARROW", string.Join("|", new[] { ":RAD:DEV?", ":CHAN:ARFC?", ":RAD:PSH?" }.Select(mode.ScpiTree.Execute)));
        }

        [Fact]
        public void CompressedTraceDataExistsForEachTraceIndex()
        {
            GsmApplication mode = Start();

            // DATA1 up to MAX_NUM_OF_TRACE_INDEX are each defined, while DATA51 is not.
            Assert.All(Enumerable.Range(1, GsmApplication.MAX_NUM_OF_TRACE_INDEX),
                n => Assert.NotEqual(UndefinedHeader, mode.ScpiTree.Execute(":CALCulate:DATA" + n + ":COMPress?")));
            Assert.Equal(UndefinedHeader, mode.ScpiTree.Execute(":CALC:DATA51:COMP?"));
        }

        [Fact]
        public void PreselectorCenterExistsOnlyWithPreselectorScpi()
        {
            GsmApplication mode = Start();
            int runs = 0;
            // Counts runs of the Preselector Center action.
            mode.DataDictionary.SafeGet<ImmediateAction>("Preselector Center").Executed += (sender, e) => runs++;

            Assert.Equal("", mode.ScpiTree.Execute(":SENSe:POWer:RF:PCENter"));
            Assert.Equal(1, runs);

            // A mode started while the flag is false has no preselector-center header;
            // Analyzer.Dispose sets the flag back.
            IoUtils.PreselScpiAvailable = false;
            Assert.Equal(UndefinedHeader, Start().ScpiTree.Execute(":POW:PCEN"));
        }

        [Fact]
        public void NoiseFloorExtensionIsSetAndQueried()
        {
            GsmApplication mode = Start();

            Assert.Equal("0", mode.ScpiTree.Execute(":SENSe:CORRection:NOISe:FLOor?"));
            mode.ScpiTree.Execute(":SENSe:CORRection:NOISe:FLOor ON");
            // ON sets it to 1, and the :STATe form queries the same setting.
            Assert.Equal("1", mode.ScpiTree.Execute(":CORR:NOIS:FLO:STAT?"));
        }
    }
}
