using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using VelmeLio.Entities;

namespace VelmeLio
{
	public class Installer
	{
		public enum InstallState
		{
			Waiting,
			Downloading,
			Installing,
			Installed,
			Failed
		}

		public class InstallRow : INotifyPropertyChanged
		{
			private static readonly string[] StateTexts = { "Ожидание", "Загрузка...", "Установка...", "Установлено", "Ошибка установки" };

			private InstallState state;

			public ContentItem Item { get; }

			public string Name => Item.Name;

			public InstallState State
			{
				get => state;
				set
				{
					state = value;
					OnPropertyChanged();
					OnPropertyChanged(nameof(StateText));
				}
			}

			public string StateText => StateTexts[(int)State];

			public event PropertyChangedEventHandler PropertyChanged;

			public InstallRow(ContentItem item)
			{
				Item = item;
			}

			private void OnPropertyChanged([CallerMemberName]string prop = "")
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
			}
		}

		/// <summary>
		/// Raised on a worker thread once every program has been tried.
		/// </summary>
		public event Action Complete;

		public List<InstallRow> ViewList { get; private set; } = new();

		public List<ContentItem> InstalledItems { get; } = new();

		public bool IsInstalation { get; private set; }

		private bool Aborted;

		public void Install(InstallData d)
		{
			Aborted = false;
			InstalledItems.Clear();
			ViewList = d.InstallList.Select(i => new InstallRow(i)).ToList();
			var queue = ViewList.Select(r => (Row: r, Silent: d.SilentMode))
				.Concat((d.BackgroundList ?? Enumerable.Empty<ContentItem>()).Select(i => (Row: new InstallRow(i), Silent: true)))
				.ToList();
			IsInstalation = true;
			Task.Run(() =>
			{
				foreach (var (row, silent) in queue.TakeWhile(_ => !Aborted))
				{
					InstallItem(row, silent);
				}
				IsInstalation = false;
				Complete?.Invoke();
			});
		}

		public void Abort()
		{
			Aborted = true;
			ViewList = new();
			InstalledItems.Clear();
		}

		private void InstallItem(InstallRow row, bool silent)
		{
			var item = row.Item;
			try
			{
				row.State = InstallState.Downloading;
				var path = DataProvider.Download(item.Url).Result;
				row.State = InstallState.Installing;
				using var process = Process.Start(path, silent ? item.SilentArgs : item.Args);
				process.WaitForExit();
				if (process.ExitCode == 0)
				{
					row.State = InstallState.Installed;
					InstalledItems.Add(item);
					GAReport.InstallSuccess.Send(item.Name);
					return;
				}
			}
			catch (AggregateException ex)
			{
				Console.WriteLine(ex.InnerException?.Message);
			}
			catch (Win32Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			row.State = InstallState.Failed;
			GAReport.InstallFail.Send(item.Name);
		}
	}
}
