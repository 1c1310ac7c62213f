/*
 * Keys each calibrated image by its ImageType, so a collection holds at most one image per type,
 * and adding a second image of the same type throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	/// <summary>
	/// Keyed collection of images to be able to retrieve the image by its type
	/// </summary>
	[Serializable]
	public class ImageCollection : KeyedCollection<NewImageType, CalibratedImage>
	{
		/// <summary>
		/// Get key for item
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected override NewImageType GetKeyForItem (CalibratedImage item)
		{
		    // The key is read when an item is added; changing ImageType afterwards does not re-key
		    // the item.
		    return item.ImageType;
		}
	}
	
}
