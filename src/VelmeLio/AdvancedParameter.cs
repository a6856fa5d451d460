namespace VelmeLio
{
	public class AdvancedParameter
	{
		public static AdvancedParameter Instance { get; } = new();

		public uint ID { get; set; }

		public bool Close { get; set; }
	}
}
