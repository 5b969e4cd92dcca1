/*
 * Set, clear or test one bit of a UInt32; C# uses only the low five bits of the shift count, so
 * bit 32 acts as bit 0.
 */
using System;

namespace CommonNamespace
{
	internal class Bits
	{
		public static void SET_BIT( ref UInt32 dest, int bit ) { dest |= ( (UInt32)1 << bit ); }
		public static void RESET_BIT( ref UInt32 dest, int bit ) { dest &= ~( (UInt32)1 << bit ); }
		public static bool GET_BIT( UInt32 dest, int bit ) { return ( dest & ( (UInt32)1 << bit ) ) == 0 ? false : true; }
	}
}
