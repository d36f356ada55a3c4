using System;
using System.Collections.Generic;
namespace XMLDataTypes
{
	/// <summary>
	/// The root of a .cru design file: the parts the engine placed, and a preview image for the
	/// open dialog.
	/// </summary>
	[Serializable]
	public class SaveData
	{
		public SaveData() { }

		public List<SaveComponent> components = new List<SaveComponent>();

		/// <summary>
		/// The preview as encoded image bytes; null or empty means none.
		/// </summary>
		public byte[] imageData;
	}
}
