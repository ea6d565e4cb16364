/*
 * Contract for initialising settings from a value of value type T.
 */
namespace SolsaRio.AUSettings
{
	public interface IAUSettings<T> where T : struct
	{
		void Init(T obj);
	}
}
