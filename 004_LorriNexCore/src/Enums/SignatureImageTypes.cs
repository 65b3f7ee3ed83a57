/*
 * Signature image styles: Custom at 0, then the other members numbered 1 to 8.
 */
namespace LorriNex.Core.Enums
{
	public enum SignatureImageTypes
	{
		Custom=0,
		Calibri,
		AR_DECODE,
		Bradley_Hand_ITC,
		Harrington,
		Alisandra_Demo,
		Brush_Script_MT,
		Lucida_Calligraphy,
		Lucida_Handwriting
	}
}
