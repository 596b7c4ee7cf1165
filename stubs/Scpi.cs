// Stand-in for the X-Series analyzer platform: the SCPI parser (command tree, commands and headers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.SA.CommandProcessing;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.CommandProcessing
{
    /// <summary>
    /// One command of the tree: its header and what a set and a query do (either may be null).
    /// </summary>
    public class ScpiCommand
    {
        private readonly Regex m_header;

        /// <param name="set">takes the argument text; answers an error line, or null when done</param>
        public ScpiCommand(string header, Func<string, string> set, Func<string> query)
        {
            m_header = new Regex("^" + Regex.Replace(header, @"(\[?)(:?)([*A-Za-z0-9]+)\]?", ToPattern) + "$", RegexOptions.IgnoreCase);
            Set = set;
            Query = query;
        }

        public Func<string, string> Set { get; }
        public Func<string> Query { get; }

        /// <summary>
        /// A set and query command for a parameter; a disabled one takes no value.
        /// </summary>
        public static ScpiCommand ForParameter(string header, IParameter parameter)
        {
            return new ScpiCommand(header,
                text => !parameter.Enabled ? ScpiTree.SettingsConflict : parameter.Parse(text) ? null : ScpiTree.IllegalValue,
                parameter.Format);
        }

        public bool Matches(string header)
        {
            return m_header.IsMatch(header);
        }

        /// <summary>
        /// A mnemonic matches in its long form or in its short form (its upper-case part);
        /// a node in brackets may be left out.
        /// </summary>
        private static string ToPattern(Match node)
        {
            string mnemonic = node.Groups[3].Value;
            // A trailing digit stays part of the mnemonic. So "EXTernal1" matches as "EXTERNAL1"
            // or as "EXT" but not as "EXT1", and "DATA1" matches only with its 1. SCPI lets a
            // numeric suffix follow either form and reads an omitted suffix as 1.
            string shortForm = new string(mnemonic.TakeWhile(c => !char.IsLower(c)).ToArray());
            string pattern = node.Groups[2].Value + "(?:" + Regex.Escape(mnemonic) + "|" + Regex.Escape(shortForm) + ")";
            return node.Groups[1].Value.Length > 0 ? "(?:" + pattern + ")?" : pattern;
        }
    }
}

namespace Agilent.SA.Scpi
{
    /// <summary>
    /// Collects a mode's commands until its SCPI tree is built.
    /// </summary>
    public class ScpiExtender
    {
        public List<ScpiCommand> Commands { get; } = new List<ScpiCommand>();

        public void SetImmediateActionCommand(ImmediateAction action, string header)
        {
            Commands.Add(new ScpiCommand(header, text => { action.Execute(); return null; }, null));
        }

        public void SetParameterCommand(IParameter parameter, string header)
        {
            Commands.Add(ScpiCommand.ForParameter(header, parameter));
        }
    }
}

namespace Keysight.Ccl.Api.UI.Scpi
{
    public class ScpiTree
    {
        public const string UndefinedHeader = "-113,\"Undefined header\"";
        public const string SettingsConflict = "-221,\"Settings conflict\"";
        public const string IllegalValue = "-224,\"Illegal parameter value\"";

        private readonly List<ScpiCommand> m_commands = new List<ScpiCommand>();

        public void Add(ScpiCommand command)
        {
            m_commands.Add(command);
        }

        /// <summary>
        /// Runs one line; answers the query's answer, an error line, or "" for a set that was done.
        /// </summary>
        public string Execute(string line)
        {
            // The whole line is taken as one command: only the first space or tab splits the
            // header from its argument, and semicolons are not treated as separators. SCPI lets
            // one message carry several commands separated by semicolons.
            string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2);
            bool query = parts[0].EndsWith("?");
            string header = parts[0].TrimEnd('?');
            if (!header.StartsWith(":") && !header.StartsWith("*"))
            {
                header = ":" + header;
            }
            ScpiCommand command = m_commands.FirstOrDefault(c => c.Matches(header) && (query ? c.Query != null : c.Set != null));
            if (command == null)
            {
                return UndefinedHeader;
            }
            return query ? command.Query() : command.Set(parts.Length > 1 ? parts[1].Trim() : "") ?? "";
        }
    }

    /// <summary>
    /// The X-Series SCPI headers, each named after the mnemonics it spells.
    /// </summary>
    public static class ScpiStrings
    {
        private const string Sens = "[:SENSe]";
        private const string SensPowRf = Sens + ":POWer[:RF]";
        private const string SensSweEgat = Sens + ":SWEep:EGATe";
        private const string TrigSeq = ":TRIGger[:SEQuence]";

        public const string SensFreqCent = Sens + ":FREQuency:CENTer";
        public const string SensFreqCentStep = SensFreqCent + ":STEP[:INCRement]";
        public const string SensFreqCentStepAuto = SensFreqCent + ":STEP:AUTO";
        public const string SensPowRfAtt = SensPowRf + ":ATTenuation";
        public const string SensPowRfAttAuto = SensPowRf + ":ATTenuation:AUTO";
        public const string SensPowRfAttStep = SensPowRf + ":ATTenuation:STEP[:INCRement]";
        public const string SensPowRfEatt = SensPowRf + ":EATTenuation";
        public const string SensPowRfEattStat = SensPowRf + ":EATTenuation:STATe";
        public const string SensPowRfGainBand = SensPowRf + ":GAIN:BAND";
        public const string SensPowRfGainStat = SensPowRf + ":GAIN[:STATe]";
        public const string SensPowRfPadj = SensPowRf + ":PADJust";
        public const string SensPowRfPcen = SensPowRf + ":PCENter";
        public const string SensPowRfRangAuto = SensPowRf + ":RANGe:AUTO";
        public const string SensPowRfRangOptAtt = SensPowRf + ":RANGe:OPTimize:ATTenuation";
        public const string SensPowRfRange = SensPowRf + ":RANGe";
        public const string SensPowRfRangeMixOffset = SensPowRf + ":RANGe:MIXer:OFFSet";
        public const string SensSweEgatCont = SensSweEgat + ":CONTrol";
        public const string SensSweEgatDel = SensSweEgat + ":DELay";
        public const string SensSweEgatHold = SensSweEgat + ":HOLDoff";
        public const string SensSweEgatHoldAuto = SensSweEgat + ":HOLDoff:AUTO";
        public const string SensSweEgatLeng = SensSweEgat + ":LENGth";
        public const string SensSweEgatMeth = SensSweEgat + ":METHod";
        public const string SensSweEgatMinf = SensSweEgat + ":MINFast";
        public const string SensSweEgatPol = SensSweEgat + ":POLarity";
        public const string SensSweEgatSour = SensSweEgat + ":SOURce";
        public const string SensSweEgatStat = SensSweEgat + "[:STATe]";
        public const string SensSweEgatTime = SensSweEgat + ":TIME";
        public const string SensSweEgatView = SensSweEgat + ":VIEW";
        public const string SensSweEgateDelCompType = SensSweEgat + ":DELay:COMPensation:TYPE";
        public const string SensVoltIqIRangLev = Sens + ":VOLTage:IQ:I:RANGe:LEVel";
        public const string SensVoltIqMirr = Sens + ":VOLTage:IQ:MIRRored";
        public const string SensVoltIqQRangLev = Sens + ":VOLTage:IQ:Q:RANGe:LEVel";
        public const string SensVoltIqRangAuto = Sens + ":VOLTage:IQ:RANGe:AUTO";
        public const string ServPowFeGain = ":SERVice:POWer:FE:GAIN";
        public const string ServPowFeGainMode = ":SERVice:POWer:FE:GAIN:MODE";
        public const string TrigSeqAiqmLev = TrigSeq + ":AIQMag:LEVel";
        public const string TrigSeqAiqmSlop = TrigSeq + ":AIQMag:SLOPe";
        public const string TrigSeqAiqmDel = TrigSeq + ":AIQMag:DELay";
        public const string TrigSeqAiqmDelStat = TrigSeq + ":AIQMag:DELay:STATe";
        public const string TrigSeqIdemLev = TrigSeq + ":IDEMod:LEVel";
        public const string TrigSeqIdemSlop = TrigSeq + ":IDEMod:SLOPe";
        public const string TrigSeqIdemDel = TrigSeq + ":IDEMod:DELay";
        public const string TrigSeqIdemDelStat = TrigSeq + ":IDEMod:DELay:STATe";
        public const string TrigSeqIinpLev = TrigSeq + ":IINPut:LEVel";
        public const string TrigSeqIinpSlop = TrigSeq + ":IINPut:SLOPe";
        public const string TrigSeqIinpDel = TrigSeq + ":IINPut:DELay";
        public const string TrigSeqIinpDelStat = TrigSeq + ":IINPut:DELay:STATe";
        public const string TrigSeqIqmLev = TrigSeq + ":IQMag:LEVel";
        public const string TrigSeqIqmSlop = TrigSeq + ":IQMag:SLOPe";
        public const string TrigSeqIqmDel = TrigSeq + ":IQMag:DELay";
        public const string TrigSeqIqmDelStat = TrigSeq + ":IQMag:DELay:STATe";
        public const string TrigSeqQdemLev = TrigSeq + ":QDEMod:LEVel";
        public const string TrigSeqQdemSlop = TrigSeq + ":QDEMod:SLOPe";
        public const string TrigSeqQdemDel = TrigSeq + ":QDEMod:DELay";
        public const string TrigSeqQdemDelStat = TrigSeq + ":QDEMod:DELay:STATe";
        public const string TrigSeqQinpLev = TrigSeq + ":QINPut:LEVel";
        public const string TrigSeqQinpSlop = TrigSeq + ":QINPut:SLOPe";
        public const string TrigSeqQinpDel = TrigSeq + ":QINPut:DELay";
        public const string TrigSeqQinpDelStat = TrigSeq + ":QINPut:DELay:STATe";
        public const string TrigSeqVidLev = TrigSeq + ":VIDeo:LEVel";
        public const string TrigSeqVidSlop = TrigSeq + ":VIDeo:SLOPe";
        public const string TrigSeqVidDel = TrigSeq + ":VIDeo:DELay";
        public const string TrigSeqVidDelStat = TrigSeq + ":VIDeo:DELay:STATe";
        public const string TrigSeqAiqmBand = TrigSeq + ":AIQMag:BANDwidth";
        public const string TrigSeqAiqmCent = TrigSeq + ":AIQMag:CENTer";
        public const string TrigSeqAtrStat = TrigSeq + ":ATRigger:STATe";
        public const string TrigSeqAtrTime = TrigSeq + ":ATRigger";
        public const string TrigSeqExtLev = TrigSeq + ":EXTernal1:LEVel";
        public const string TrigSeqExtSlop = TrigSeq + ":EXTernal1:SLOPe";
        public const string TrigSeqExtDel = TrigSeq + ":EXTernal1:DELay";
        public const string TrigSeqExtDelStat = TrigSeq + ":EXTernal1:DELay:STATe";
        public const string TrigSeqExtDelComp = TrigSeq + ":EXTernal1:DELay:COMPensation";
        public const string TrigSeqFramAdj = TrigSeq + ":FRAMe:ADJust";
        public const string TrigSeqFramDel = TrigSeq + ":FRAMe:DELay";
        public const string TrigSeqFramDelStat = TrigSeq + ":FRAMe:DELay:STATe";
        public const string TrigSeqFramOffs = TrigSeq + ":FRAMe:OFFSet";
        public const string TrigSeqFramOffsDispRes = TrigSeq + ":FRAMe:OFFSet:DISPlay:RESet";
        public const string TrigSeqFramPer = TrigSeq + ":FRAMe:PERiod";
        public const string TrigSeqFramSync = TrigSeq + ":FRAMe:SYNC";
        public const string TrigSeqFramSyncHold = TrigSeq + ":FRAMe:SYNC:HOLDoff";
        public const string TrigSeqFramSyncHoldStat = TrigSeq + ":FRAMe:SYNC:HOLDoff:STATe";
        public const string TrigSeqHold = TrigSeq + ":HOLDoff";
        public const string TrigSeqHoldStat = TrigSeq + ":HOLDoff:STATe";
        public const string TrigSeqHoldType = TrigSeq + ":HOLDoff:TYPE";
        public const string TrigSeqLineSlop = TrigSeq + ":LINE:SLOPe";
        public const string TrigSeqLineDel = TrigSeq + ":LINE:DELay";
        public const string TrigSeqLineDelStat = TrigSeq + ":LINE:DELay:STATe";
        public const string TrigSeqProtChDetDel = TrigSeq + ":PROTocol:CHDetect:DELay";
        public const string TrigSeqProtChDetDelStat = TrigSeq + ":PROTocol:CHDetect:DELay:STATe";
        public const string TrigSeqProtEvtDel = TrigSeq + ":PROTocol:EVENt:DELay";
        public const string TrigSeqProtEvtDelStat = TrigSeq + ":PROTocol:EVENt:DELay:STATe";
        public const string TrigSeqProtFrameDel = TrigSeq + ":PROTocol:FRAMe:DELay";
        public const string TrigSeqProtFrameDelStat = TrigSeq + ":PROTocol:FRAMe:DELay:STATe";
        public const string TrigSeqRfbDel = TrigSeq + ":RFBurst:DELay";
        public const string TrigSeqRfbDelComp = TrigSeq + ":RFBurst:DELay:COMPensation";
        public const string TrigSeqRfbDelStat = TrigSeq + ":RFBurst:DELay:STATe";
        public const string TrigSeqRfbFselStat = TrigSeq + ":RFBurst:FSELective[:STATe]";
        public const string TrigSeqRfbLevAbs = TrigSeq + ":RFBurst:LEVel:ABSolute";
        public const string TrigSeqRfbLevRel = TrigSeq + ":RFBurst:LEVel:RELative";
        public const string TrigSeqRfbLevType = TrigSeq + ":RFBurst:LEVel:TYPE";
        public const string TrigSeqRfbSlop = TrigSeq + ":RFBurst:SLOPe";
    }
}
