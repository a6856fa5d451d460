using System;

namespace VelmeLio
{
  static class GAReport
  {
    public static readonly RenvaZa.GAnalitics.GASessionEvent AppStart = new RenvaZa.GAnalitics.GASessionEvent("App", "Start", RenvaZa.GAnalitics.GASessionEvent.Type.Start);
    public static readonly RenvaZa.GAnalitics.GASessionEvent AppClose = new RenvaZa.GAnalitics.GASessionEvent("App", "Close", RenvaZa.GAnalitics.GASessionEvent.Type.End);
    public static readonly RenvaZa.GAnalitics.GAEvent AppExpand = new RenvaZa.GAnalitics.GAEvent("App", "Expand");
    public static readonly RenvaZa.GAnalitics.GAEvent AppAbout = new RenvaZa.GAnalitics.GAEvent("App", "About");

    public static readonly RenvaZa.GAnalitics.GAEvent SearchFocus = new RenvaZa.GAnalitics.GAEvent("Search", "Focus");
    public static readonly RenvaZa.GAnalitics.GAEvent SearchSend = new RenvaZa.GAnalitics.GAEvent("Search", "Send");

    public static readonly RenvaZa.GAnalitics.GAEvent CollectShow = new RenvaZa.GAnalitics.GAEvent("Collections", "Show");
    public static readonly RenvaZa.GAnalitics.GAEvent CollectChoose = new RenvaZa.GAnalitics.GAEvent("Collections", "Choose");
    public static readonly RenvaZa.GAnalitics.GAEvent CollectDelete = new RenvaZa.GAnalitics.GAEvent("Collections", "Delete");
    public static readonly RenvaZa.GAnalitics.GAEvent CollectInstall = new RenvaZa.GAnalitics.GAEvent("Collections", "Install");

    public static readonly RenvaZa.GAnalitics.GAEvent OfferShow = new RenvaZa.GAnalitics.GAEvent("Offers", "Show");
    public static readonly RenvaZa.GAnalitics.GAEvent OfferBack = new RenvaZa.GAnalitics.GAEvent("Offers", "Back");
    public static readonly RenvaZa.GAnalitics.GAEvent OfferForward = new RenvaZa.GAnalitics.GAEvent("Offers", "Forward");

    public static readonly RenvaZa.GAnalitics.GAEvent InstallSuccess = new RenvaZa.GAnalitics.GAEvent("Installations", "Success");
    public static readonly RenvaZa.GAnalitics.GAEvent InstallFail = new RenvaZa.GAnalitics.GAEvent("Installations", "Fail");

  }
}
