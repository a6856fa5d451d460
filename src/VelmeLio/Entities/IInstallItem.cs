/*
 * Describes one installable item: its icon, name, optional size, download URL and file name, plus
 * building its command arguments and copying its installer to a given path.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Runtime.Serialization.Json;

namespace VelmeLio.Entities
{
    public interface IInstallItem
    {
        BitmapImage Icon { get; }
        string Name { get; }
        ulong? Size { get; }
        string DownloadUrl { get; }
        /// <summary>
        /// Имя файла исполняемого файла
        /// </summary>
        string FileName { get; }

        string GetCommandArgs();
        void CopyInstaller(string path);
    }
}
