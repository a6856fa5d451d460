using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace VelmeLio.Entities
{
	[DataContract]
	public class ContentItem : INotifyPropertyChanged
	{
		public enum SourceType
		{
			Main,
			Additional
		}

		private bool isSelect;

		[DataMember(Name = "id")]
		public uint ID { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "version")]
		public string Version { get; set; }

		[DataMember(Name = "size")]
		public ulong Size { get; set; }

		public double SizeMB => System.Math.Round(Size / 1048576.0, 1);

		[DataMember(Name = "category")]
		public string Category { get; set; }

		[DataMember(Name = "rating")]
		public double Rating { get; set; }

		[DataMember(Name = "update")]
		public string Update { get; set; }

		[DataMember(Name = "icon")]
		public string Icon { get; set; }

		[DataMember(Name = "description")]
		public string Description { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }

		[DataMember(Name = "args")]
		public string Args { get; set; }

		[DataMember(Name = "silent_args")]
		public string SilentArgs { get; set; }

		[DataMember(Name = "collections")]
		public List<int> Collections { get; set; }

		public bool IsSelect
		{
			get => isSelect;
			set
			{
				isSelect = value;
				OnPropertyChanged();
			}
		}

		public int SelectIndex { get; set; }

		public int OrderIndex { get; set; }

		public SourceType Source { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged([CallerMemberName]string prop = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		public bool IsThereInCollection(int id) => id == 0 || (Collections?.Contains(id) ?? false);
	}
}
