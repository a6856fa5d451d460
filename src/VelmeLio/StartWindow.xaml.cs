/*
 * Code-behind for a start window with a status text and two links. ShowErrorInfo shows an error
 * text with the links visible. Continue hides the links, changes the text and raises Refresh so
 * the owner can retry, and cancel closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VelmeLio.Entities;

namespace VelmeLio
{
	public partial class StartWindow : Window
	{
		public enum Result
		{
			OK,
			Error,
			Cancel
		}

		public event EventHandler Refresh;
		
		public StartWindow()
		{
			InitializeComponent();
		}

		public void ShowErrorInfo()
		{
			ChangeText("Ошибка соединения", true);
		}
		
		private void ChangeText(string desc, bool linkVisible)
		{
			var visibility = linkVisible ? Visibility.Visible : Visibility.Hidden;
			cancelLink.Visibility = visibility;
			continueLink.Visibility = visibility;
			descText.Text = desc;
		}

		private void continueLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ChangeText("Инициализация...", false);
			Refresh?.Invoke(this, EventArgs.Empty);
		}

		private void cancelLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Close();
		}
	}
}
