/*
 * Byte-sized kinds of string entry, where Error implicitly takes value 2.
 */
namespace PELTELOR.ElreVia.CodeTriCore
{
	internal enum StringEntryType: byte
	{
		Unknown = 0,
		Comment = 1,
		Error
	}
}
