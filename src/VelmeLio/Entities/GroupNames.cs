/*
 * Holds the display names of software groups and tells whether a name is one of the three
 * selection-related groups.
 */
namespace VelmeLio.Entities
{
	public static class GroupNames
	{
		public static string Select = "Выбранное";
		public static string Setup = "Готово к установке";
		public static string AddSoft = "Добавьте программы";
		public static string Default = "Программы";
		public static string MySoft = "Мои программы";

		public static bool IsSelectGroupName(string name) => name == Select || name == Setup || name == MySoft;
	}
}
