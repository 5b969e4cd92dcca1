using System;
using System.Globalization;
using CommonNamespace;

namespace TalreVel.DB
{
    /// <summary>
    /// One adevices row as text: every member holds what MySqlDataReader.GetString returned for
    /// its column (NULL read as ""), or what Convert made for writing.
    /// </summary>
    class DBFlowmeterRecStr
    {
        public string m_id;
        public string m_serial;
        public string m_devtype;
        public string m_plataid;
        public string m_flowmax;
        public string m_flowcut;
        public string m_current;
        public string m_err;
        public string m_softverfix;
        public string m_crcfix;
        public string m_du;
        public string m_class;
        public string m_verified;
        public string m_k;
        public string m_b;
        public string m_hardver;
        public string m_softverreal;
        public string m_statusreg;
        public string m_strversion;
        public string m_integralplus;
        public string m_integralminus;
        public string m_worktime;
        public string m_zero;
        public string m_netaddr;
        public string m_out1type;
        public string m_out2type;
        public string m_cmp1;
        public string m_cmp2;
        public string m_weightimp;
        public string m_datetime;
        public string m_createtime;
        public string m_modifytime;
        public string m_calibr;
        public string m_verify;
        public string m_packed;
        public string m_shipped;
        public string m_type;
        public string m_nopowerunit;
        public string m_tempclass;
        public string m_pmax;
        public string m_protection;
        public string m_electrode;
        public string m_produced;
        public string m_hard_name;
        public string m_service;
        public string m_joining_e;
        public string m_purpose_e;
        public string m_magnsys_e;
        public string m_modification_e;
        public string m_tempclass_e;
        public string m_pmax_e;
        public string m_protection_e;
        public string m_electrode_e;

        /// <summary>
        /// Takes the id and the device columns from src. Numbers and the date are written in the
        /// invariant culture ("R" keeps every digit of a float), so the server parses them whatever
        /// the program's culture is. The status columns are left as they are.
        /// </summary>
        public void Convert(DBFlowmeterRecBin src)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            m_id = src.m_id.ToString(c);
            m_serial = src.m_serial.ToString(c);
            m_devtype = src.m_devtype.ToString(c);
            m_plataid = src.m_plataid.ToString(c);
            m_flowmax = src.m_flowmax.ToString("R", c);
            m_flowcut = src.m_flowcut.ToString("R", c);
            m_current = src.m_current.ToString("R", c);
            m_err = src.m_err.ToString("R", c);
            m_softverfix = src.m_softverfix.ToString(c);
            m_crcfix = src.m_crcfix.ToString(c);
            m_du = src.m_du.ToString("R", c);
            m_class = src.m_class;
            m_k = src.m_k.ToString("R", c);
            m_b = src.m_b.ToString("R", c);
            m_hardver = src.m_hardver.ToString(c);
            m_softverreal = src.m_softverreal.ToString(c);
            m_statusreg = src.m_statusreg.ToString(c);
            m_strversion = src.m_strversion;
            m_integralplus = src.m_integralplus.ToString("R", c);
            m_integralminus = src.m_integralminus.ToString("R", c);
            m_worktime = src.m_worktime.ToString(c);
            m_zero = src.m_zero.ToString("R", c);
            m_netaddr = src.m_netaddr.ToString(c);
            m_out1type = src.m_out1type.ToString(c);
            m_out2type = src.m_out2type.ToString(c);
            m_cmp1 = src.m_cmp1.ToString("R", c);
            m_cmp2 = src.m_cmp2.ToString("R", c);
            m_weightimp = src.m_weightimp.ToString("R", c);
            m_datetime = src.m_datetime.ToString("yyyy-MM-dd HH:mm:ss", c);
        }
    }

    /// <summary>
    /// The id and the device columns of an adevices row (the ones DevicesRecord_UpdateInternal
    /// writes) as typed values.
    /// </summary>
    class DBFlowmeterRecBin
    {
        public long m_id;
        public uint m_serial;
        public ushort m_devtype;
        public uint m_plataid;
        public float m_flowmax;
        public float m_flowcut;
        public float m_current;
        public float m_err;
        public ushort m_softverfix;
        public ushort m_crcfix;
        public float m_du;
        public string m_class;
        public float m_k;
        public float m_b;
        public ushort m_hardver;
        public ushort m_softverreal;
        public uint m_statusreg;
        public string m_strversion;
        public double m_integralplus;
        public double m_integralminus;
        public uint m_worktime;
        public float m_zero;
        public byte m_netaddr;
        public byte m_out1type;
        public byte m_out2type;
        public float m_cmp1;
        public float m_cmp2;
        public float m_weightimp;
        public DateTime m_datetime;

        /// <summary>
        /// Parses the text of src: numbers with either decimal separator, the date in the current
        /// culture or ISO form (as GetString and the other Convert give them). An empty text (a
        /// NULL column) gives 0 or a date of zero ticks.
        /// </summary>
        public void Convert(DBFlowmeterRecStr src)
        {
            m_id = (long)Number(src.m_id);
            m_serial = (uint)Number(src.m_serial);
            m_devtype = (ushort)Number(src.m_devtype);
            m_plataid = (uint)Number(src.m_plataid);
            m_flowmax = (float)Number(src.m_flowmax);
            m_flowcut = (float)Number(src.m_flowcut);
            m_current = (float)Number(src.m_current);
            m_err = (float)Number(src.m_err);
            m_softverfix = (ushort)Number(src.m_softverfix);
            m_crcfix = (ushort)Number(src.m_crcfix);
            m_du = (float)Number(src.m_du);
            m_class = src.m_class;
            m_k = (float)Number(src.m_k);
            m_b = (float)Number(src.m_b);
            m_hardver = (ushort)Number(src.m_hardver);
            m_softverreal = (ushort)Number(src.m_softverreal);
            m_statusreg = (uint)Number(src.m_statusreg);
            m_strversion = src.m_strversion;
            m_integralplus = Number(src.m_integralplus);
            m_integralminus = Number(src.m_integralminus);
            m_worktime = (uint)Number(src.m_worktime);
            m_zero = (float)Number(src.m_zero);
            m_netaddr = (byte)Number(src.m_netaddr);
            m_out1type = (byte)Number(src.m_out1type);
            m_out2type = (byte)Number(src.m_out2type);
            m_cmp1 = (float)Number(src.m_cmp1);
            m_cmp2 = (float)Number(src.m_cmp2);
            m_weightimp = (float)Number(src.m_weightimp);
            m_datetime = String.IsNullOrEmpty(src.m_datetime) ? new DateTime(0) : DateTime.Parse(src.m_datetime, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// True when every device column matches (the id is not compared). Texts are compared
        /// without surrounding blanks, null as empty, since an empty class reads back as " ".
        /// </summary>
        public bool IsEquals(DBFlowmeterRecBin other)
        {
            return m_serial == other.m_serial && m_devtype == other.m_devtype && m_plataid == other.m_plataid &&
                   m_flowmax == other.m_flowmax && m_flowcut == other.m_flowcut && m_current == other.m_current &&
                   m_err == other.m_err && m_softverfix == other.m_softverfix && m_crcfix == other.m_crcfix &&
                   m_du == other.m_du && SameText(m_class, other.m_class) && m_k == other.m_k && m_b == other.m_b &&
                   m_hardver == other.m_hardver && m_softverreal == other.m_softverreal &&
                   m_statusreg == other.m_statusreg && SameText(m_strversion, other.m_strversion) &&
                   m_integralplus == other.m_integralplus && m_integralminus == other.m_integralminus &&
                   m_worktime == other.m_worktime && m_zero == other.m_zero && m_netaddr == other.m_netaddr &&
                   m_out1type == other.m_out1type && m_out2type == other.m_out2type && m_cmp1 == other.m_cmp1 &&
                   m_cmp2 == other.m_cmp2 && m_weightimp == other.m_weightimp && m_datetime == other.m_datetime;
        }

        private static bool SameText(string a, string b)
        {
            return (a ?? "").Trim() == (b ?? "").Trim();
        }

        /// <summary>
        /// Also used for the integer columns: a double holds every value of them exactly.
        /// </summary>
        private static double Number(string text)
        {
            return String.IsNullOrEmpty(text) ? 0 : FloatFormatter.GetD(text);
        }
    }

    /// <summary>
    /// The status columns for DBFlowmeter.DevicesRecord_WriteFields: each m_bX says whether m_X
    /// is written. A date of zero ticks means none.
    /// </summary>
    class DBFlowmeterFields
    {
        // Set by the callers of DevicesRecord_WriteFields; no part of the program calls it yet.
#pragma warning disable 649
        public bool m_bCalibr;
        public bool m_bVerified;
        public bool m_bPacked;
        public bool m_bShipped;
        public bool m_bProduced;
        public bool m_bLocation;
        public bool m_bChannelType;
        public bool m_bTempClass;
        public bool m_bPMax;
        public bool m_bProtection;
        public bool m_bElectrode;
        public bool m_bHardName;
        public bool m_bService;
        public bool m_bEml;
        public bool m_bComment;
        public bool m_bJoining_e;
        public bool m_bPurpose_e;
        public bool m_bMagnsys_e;
        public bool m_bModification_e;
        public bool m_bTempclass_e;
        public bool m_bPmax_e;
        public bool m_bProtection_e;
        public bool m_bElectrode_e;

        public int m_Calibr;
        public int m_Verified;
        public DateTime m_VerifyDate;
        public bool m_Packed;
        public bool m_Shipped;
        public DateTime m_Produced;
        public string m_Location;
        public string m_ChannelType;
        public string m_TempClass;
        public string m_PMax;
        public string m_Protection;
        public string m_Electrode;
        public string m_HardName;
        public string m_Service;
        public string m_Eml;
        public string m_Comment;
        public string m_Joining_e;
        public string m_Purpose_e;
        public string m_Magnsys_e;
        public string m_Modification_e;
        public string m_Tempclass_e;
        public string m_Pmax_e;
        public string m_Protection_e;
        public string m_Electrode_e;
#pragma warning restore 649
    }
}
