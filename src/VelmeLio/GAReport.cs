/*
 * Holds one shared, read-only instance per tracked user action, grouped by area, so callers report
 * an event by referencing a field instead of building category and action strings themselves. Each
 * instance pairs a category with an action, and only the app start and close entries are session
 * events.
 */
using System;
using RenvaZa.GAnalitics;

namespace VelmeLio
{
  static class GAReport
  {
    /// <summary>
    /// Start and End mark the two session boundaries; the other entries carry no session type.
    /// </summary>
    public static readonly GASessionEvent AppStart = new GASessionEvent("App", "Start", GASessionEvent.Type.Start);
    public static readonly GASessionEvent AppClose = new GASessionEvent("App", "Close", GASessionEvent.Type.End);
    public static readonly GAEvent AppExpand = new GAEvent("App", "Expand");
    public static readonly GAEvent AppAbout = new GAEvent("App", "About");

    public static readonly GAEvent SearchFocus = new GAEvent("Search", "Focus");
    public static readonly GAEvent SearchSend = new GAEvent("Search", "Send");

    /// <summary>
    /// The field prefix is Collect, but the category string passed is Collections.
    /// </summary>
    public static readonly GAEvent CollectShow = new GAEvent("Collections", "Show");
    public static readonly GAEvent CollectChoose = new GAEvent("Collections", "Choose");
    public static readonly GAEvent CollectDelete = new GAEvent("Collections", "Delete");
    public static readonly GAEvent CollectInstall = new GAEvent("Collections", "Install");

    public static readonly GAEvent OfferShow = new GAEvent("Offers", "Show");
    public static readonly GAEvent OfferBack = new GAEvent("Offers", "Back");
    public static readonly GAEvent OfferForward = new GAEvent("Offers", "Forward");

    public static readonly GAEvent InstallSuccess = new GAEvent("Installations", "Success");
    public static readonly GAEvent InstallFail = new GAEvent("Installations", "Fail");

  }
}
