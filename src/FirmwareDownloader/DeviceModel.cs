namespace FirmwareDownloader
{
	/// <summary>
	/// A model of the device tree.
	/// </summary>
	public sealed class DeviceModel
	{
		public DeviceModel(string model, string device)
		{
			Name = model;
			Device = device;
		}

		/// <summary>
		/// The model's name, as the lists and the firmware service know it.
		/// </summary>
		public string Name;

		/// <summary>
		/// The name of the device the model belongs to.
		/// </summary>
		public string Device;
	}
}
