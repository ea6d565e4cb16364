/*
 * A wire's name and type code, plus the list of type names to choose from; WireTypes starts as the
 * same array as WIRETYPEs.
 */
namespace RubiconConfigurator.UI.Helpers
{
	internal class SKSHSWire
	{
		public SKSHSWire()
		{
			WireTypes = WIRETYPEs;
		}

		public string[] WIRETYPEs { get; } = {"Тип не задан", "Охранный НЗ", "Охранный НЗ2", "Пожарный 1", "Пожарный 2", "Пожарный 3", "Пожарный 4", "Окно", "ИДПЛ"};

		public string[] WireTypes { get; set; }

		public string WireName { get; set; }

		public byte WireType { get; set; }

	}
}
