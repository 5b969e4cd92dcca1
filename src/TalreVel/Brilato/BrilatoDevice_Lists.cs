/*
 * Builds, once per process, the value list for the meter's pulse output type registers, pairing
 * each register value with a localized display name. Get creates the single instance on its first
 * call and returns that same instance afterwards. BrilatoDevice_ParamsDescr attaches OutputType to
 * its F1Type and F2Type rows.
 */
using System;
using CommonNamespace;

namespace TalreVel.Brilato
{
    /// <summary>
    /// Value lists of the meter's parameters. The internal values are UInt16, as the registers.
    /// </summary>
    class BrilatoDevice_Lists
    {
        private static BrilatoDevice_Lists _instance;

        private ListDescriptor _outputType = new ListDescriptor();
        public ListDescriptor OutputType
        {
            get { return _outputType; }
        }

        public static BrilatoDevice_Lists Get()
        {
            if (_instance == null)
                _instance = new BrilatoDevice_Lists();
            return _instance;
        }

        private BrilatoDevice_Lists()
        {
            // The position in this array becomes the register value, so
            // BidirectionalFlowDirectSignal is 0 and Telemetry is 10. Inserting or reordering
            // entries changes which name each stored value maps to.
            string[] outputTypes = {
                StringProvider.BrilatoDevice_OutputType_BidirectionalFlowDirectSignal,
                StringProvider.BrilatoDevice_OutputType_BidirectionalFlowInverseSignal,
                StringProvider.BrilatoDevice_OutputType_DirectFlowDirectSignal,
                StringProvider.BrilatoDevice_OutputType_DirectFlowInverseSignal,
                StringProvider.BrilatoDevice_OutputType_ReverseFlowDirectSignal,
                StringProvider.BrilatoDevice_OutputType_ReverseFlowInverseSignal,
                StringProvider.BrilatoDevice_OutputType_ComparatorDirectSignal,
                StringProvider.BrilatoDevice_OutputType_ComparatorInverseSignal,
                StringProvider.BrilatoDevice_OutputType_ErrorDirectSignal,
                StringProvider.BrilatoDevice_OutputType_ErrorInverseSignal,
                StringProvider.BrilatoDevice_OutputType_Telemetry };

            // The index is cast to UInt16 to match the register width. The resource key is
            // resolved to text here, so the list holds display strings rather than keys.
            for (int i = 0; i < outputTypes.Length; i++)
                _outputType.Add((UInt16)i, StringProvider.GetString(outputTypes[i]));
        }
    }
}
