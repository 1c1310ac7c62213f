using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	/// <summary>
	/// Dictionary that represents the settings of an image
	/// </summary>
	[Serializable]
	public class ImageSettingsDictionary : Dictionary<string, double>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ImageSettingsDictionary()
		{}
		/// <summary>
		/// Constructor
		/// </summary>
		public ImageSettingsDictionary(IDictionary<string, double> dictionary)
			: base(dictionary){}
		/// <summary>
		/// Constructor
		/// </summary>
		public ImageSettingsDictionary(SerializationInfo info,
			StreamingContext context)
			: base (info,context){}
	}

}
