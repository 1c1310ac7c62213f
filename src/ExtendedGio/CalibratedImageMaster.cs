/*
 * Extension methods that return the original or the calibrated bitmap of a CalibratedImage. Each
 * one first runs SetBitmapImageInCalibratedImage, which reloads the original from the image's Uri
 * when needed and stores it with UpdateImage. If the image is null, both return null.
 */
using System;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.ExtendedGio
{
    public static class CalibratedImageMaster
    {
        public static BitmapImage OriginalBitmap(this Zenvidor.Panacea.Gioconda.Models.Treatment.CalibratedImage self)
        {
            BitmapImage bitmapImageResult = null;
            if (self != null) {
                SetBitmapImageInCalibratedImage(self);
                bitmapImageResult = self.GetUpdateImage();
            }
            return bitmapImageResult;
        }

        public static BitmapSource CalibratedBitmap(this Zenvidor.Panacea.Gioconda.Models.Treatment.CalibratedImage self)
        {
            BitmapSource bitmapSourceResult = null;
            if (self != null) {
                SetBitmapImageInCalibratedImage(self);
                // Runs after the original has been stored and before the calibrated result is
                // read, so calibration works on the current original.
                self.GenerateCalibratedBitmap();
                bitmapSourceResult = self.GetUpdateCalibratedImage();
            }
            return bitmapSourceResult;
        }

        private static void SetBitmapImageInCalibratedImage(Zenvidor.Panacea.Gioconda.Models.Treatment.CalibratedImage self) {
            BitmapImage originalImage = self.GetUpdateImage();
            // The image is reloaded when the Uri has changed recently or nothing is cached yet.
            // Otherwise the cached image is kept.
            if (self.IsRecentlyChangedUri || originalImage == null) {
                try {
                   originalImage = new BitmapImage(self.Uri);
                }
                catch {
                    originalImage = null;
                }
            }
            self.UpdateImage(originalImage);
        }
    }
}
