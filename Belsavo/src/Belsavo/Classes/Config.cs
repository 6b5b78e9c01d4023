using System.Windows;
using Belsavo.Classes;

namespace Belsavo.Classes
{
	/// <summary>
	/// Pomocná konfiguračná trieda
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Holds no state; exists so the type can be created.
		/// </summary>
		public Config()
		{
		}
	}
}
