namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A colour scheme of a drone.
	/// </summary>
	public class DroneColour
	{
		public string Livery;
		public string Specular;
	}
}
