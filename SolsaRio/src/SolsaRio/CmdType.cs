/*
 * Names three command kinds: read, write and remove.
 */
namespace SolsaRio
{
	enum CmdType
	{
		Read,
		Write,
		Remove
	}
}
