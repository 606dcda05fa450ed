// Replacement of Anti-Cheat Toolkit's ObscuredInt (Code Stage, CodeStage.AntiCheat.ObscuredTypes): an int kept
// XOR-encrypted in memory, converting implicitly to and from int so it is used like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		static int cryptoKey = 444444;

		int currentCryptoKey;
		int hiddenValue;

		ObscuredInt(int value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value ^ currentCryptoKey;
		}

		int Decrypt()
		{
			return hiddenValue ^ currentCryptoKey;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Decrypt() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.Decrypt() - 1); }

		public bool Equals(ObscuredInt other) { return Decrypt() == other.Decrypt(); }
		public int CompareTo(ObscuredInt other) { return Decrypt().CompareTo(other.Decrypt()); }
		public override bool Equals(object obj) { return obj is ObscuredInt o ? Equals(o) : obj is int i && i == Decrypt(); }
		public override int GetHashCode() { return Decrypt().GetHashCode(); }
		public override string ToString() { return Decrypt().ToString(); }
		public string ToString(string format) { return Decrypt().ToString(format); }
	}
}
