/*
 * Callback type that maps a CalibratedImage to a byte array; whoever supplies the delegate decides
 * how the bytes are produced.
 */
using System;
using System.Windows; 
using System.Windows.Controls; 

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate Byte[] GetOrignalBytesForSaveIntoGio(CalibratedImage calibratedImage);
}
