/*
 * Declares an event argument that carries a StartWindow.Result, its handler delegate, and
 * EProviderInitResult, whose members have fixed values 0 to 3.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using VelmeLio.Controls;
using VelmeLio.Converters;

namespace VelmeLio
{
    public class AppInitArgs : EventArgs
    {
        public StartWindow.Result Result { get; set; }
    }

    public delegate void AppInitEventHandler(object sender, AppInitArgs e);

    enum EProviderInitResult
    {
        OK = 0,
        HasNewVersion = 1,
        BadRequest = 2,
        BadResponse = 3
    }
}
