using RenvaZa.GAnalitics;

namespace VelmeLio.Analytics
{
	static class Events
	{
		public enum Link
		{
			EULA,
			Privacy
		}

		public static readonly GAEvent AboutScreenShown = new("About", "Shown");
		public static readonly GAEvent SoftScreenShown = new("Soft_screen", "Shown");
		public static readonly GAEvent InstallScreenShown = new("Installing_screen", "Shown");

		public static readonly GAEvent CloseSoft = new("Close", "Soft_screen");
		public static readonly GAEvent CloseInstall = new("Close", "Installing_screen");
		public static readonly GAEvent CloseOffer = new("Close", "Offer_screen");
		public static readonly GAEvent CloseAbout = new("Close", "About_screen");

		public static readonly GAEvent GetUpdaterClosingWindow = new("Get_updater", "Closing_window");
		public static readonly GAEvent GetUpdaterPressLower = new("Get_updater", "Press_lower");
		public static readonly GAEvent GetUpdaterPressUpper = new("Get_updater", "Press_upper");

		public static readonly GAEvent SoftInfoExpand = new("Soft", "Info_expand");
		public static readonly GAEvent SilentModeOn = new("Silent_mode", "On");
		public static readonly GAEvent SilentModeOff = new("Silent_mode", "Off");

		public static GAEvent ScreenAreYouShure(string action, string screen) => new("Are_you_shure", action, screen);

		public static GAEvent ToolBoxLink(Link link) => new("Toolbox", "Link", link.ToString());

		public static GAEvent SelectCategory(string name) => new("Category", "Select", name);

		public static GAEvent SoftAdded(string name) => new("Soft", "Added", name);

		public static GAEvent SoftRemoved(string name) => new("Soft", "Removed", name);

		public static GAEvent OfferShown(string name) => new("Offer", "Shown", name);

		public static GAEvent OfferAccept(string name) => new("Offer", "Accept", name);

		public static GAEvent OfferDecline(string name) => new("Offer", "Decline", name);
	}
}
