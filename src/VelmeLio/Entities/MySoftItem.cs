/*
 * Wraps a content item for list binding and raises PropertyChanged when the selection, update or
 * auto state changes. Select turns a position into a descending key, and Unselect resets that key
 * to zero.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VelmeLio.Entities
{
	public class MySoftItem : INotifyPropertyChanged
	{
		private bool isSelected;
		private bool hasUpdate;
		private bool hasAuto;

		public ContentItem Content { get; }

		public bool IsSelect
		{
			get => isSelected;
			private set
			{
				isSelected = value;
				OnPropertyChanged();
			}
		}
		
		public bool HasUpdate
		{
			get => hasUpdate;
			set
			{
				hasUpdate = value;
				OnPropertyChanged();
			}
		}

		public bool HasAuto
		{
			get => hasAuto;
			set
			{
				hasAuto = value;
				OnPropertyChanged();
			}
		}

		public int SelectIndex
		{
			get;
			private set;
		}
		
		public int OrderIndex { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged([CallerMemberName]string prop = "")
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}

		public MySoftItem(ContentItem item)
		{			
			Content = item;
		}
		
		public void Select(int index)
		{
			// Index 0 gives 10000 and index 3 gives 9997, so an earlier position yields a larger
			// key. Indexes above 10000 go negative.
			SelectIndex = 10000 - index;
			IsSelect = true;
		}
		
		public void Unselect()
		{
			SelectIndex = 0;
			IsSelect = false;
		}
	}
}
