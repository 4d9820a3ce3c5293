// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: keeps the value as it is, without the in-memory obscuring.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	[System.Serializable]
	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
		public static implicit operator int(ObscuredInt obscured) => obscured.value;

		public override string ToString() => value.ToString();
	}
}
