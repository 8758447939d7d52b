/*
 * Holds only the MoveParallax flag and an inspector note; the component has no behaviour of its
 * own, so any parallax movement comes from code that reads this flag.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to your camera and your levels' parallax will move along with this camera's movement
	/// </summary>
	public class ParallaxCamera : MonoBehaviour 
	{
		[Information("If you set MoveParallax to true, the camera movement will cause parallax elements to move accordingly.",InformationAttribute.InformationType.Info,false)]
		/// Whether this camera should move parallax elements along with it.
		public bool MoveParallax = true;
	}
}
