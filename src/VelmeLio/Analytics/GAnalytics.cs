using RenvaZa.GAnalitics;

namespace VelmeLio.Analytics
{
	static class GAnalytics
	{
		public static void Happened(GAEvent e)
		{
			e.Send();
		}
	}
}
