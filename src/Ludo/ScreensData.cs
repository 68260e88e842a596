/*
 * ScreenData records an ID, a prefab or instance, a layer and its animation controller.
 * ScreenParameters carries arbitrary values plus an optional child-screen ID.
 */
using UnityEngine;

namespace Ludo
{
	[System.Serializable]
	public class ScreenData
	{
		public int ID;
		public GameObject screenObject;
		public ScreenLayer layer;
		public ScreenAnimationController animationController;

		public ScreenData()
		{

		}

		public ScreenData(int m_id, GameObject m_screen, ScreenLayer screenLayer)
		{
			ID = m_id;
			screenObject = m_screen;
			layer = screenLayer;

			if(m_screen.TryGetComponent(out ScreenAnimationController screenAnimationController))
			{
				animationController = screenAnimationController;
			}
		}
	}

	[System.Serializable]
	public class ScreenParameters
	{
		public object[] objectList;

		//is child screen
		public int childScreenId = -1;

		public ScreenParameters()
		{

		}

		public ScreenParameters(params object[] m_parameters)
		{
			objectList = m_parameters;
		}

		public ScreenParameters SetChildScreen(object childScreenEnum)
		{
			// Unboxes, so the argument must be a boxed int or an int-based enum; any other type
			// throws InvalidCastException.
			childScreenId = (int)childScreenEnum;
			return this;
		}
	}
}
