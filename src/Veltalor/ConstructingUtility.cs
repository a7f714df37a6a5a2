using UnityEngine;

namespace Veltalor
{
	public class ConstructingUtility
	{
		/// <summary>
		/// 빌드 지역에 값을 반환합니다.
		/// </summary>
		/// <returns>Now building area.</returns>
		public static RuntimePlatform GetPlatform()
		{
			return RuntimePlatform.Android;
		}
	}
}
