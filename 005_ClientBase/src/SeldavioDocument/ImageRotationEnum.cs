/*
 * Each value equals its rotation in degrees, in steps of 90.
 */
namespace Seldavio.Document.Model.SeldavioDocument;

public enum ImageRotationEnum
{
	None    = 0,
	Left90  = 90,
	Left180 = 180,
	Left270 = 270
}
