/*
 * Shows its image only while Configuration.Notice differs from GameDataManager.Notice, checking
 * once at Start and again each time user data arrives.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Title
{
	[RequireComponent(typeof(Image))]
	public class NewIconImage : MonoBehaviour
	{
		private void Awake()
		{
			// The subscription is in Awake so that an inactive object is still updated, since the
			// handler can reactivate it.
			GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;
		}

		private void GameStateHelper_OnMyUserDataReceived()
		{
			gameObject.SetActive(Configuration.Notice != GameDataManager.Notice);
		}

		/// <summary>
		/// The next user-data event can show the image again.
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			// The event is static, so without this it would keep calling into a destroyed object.
			GameStateHelper.OnMyUserDataReceived -= GameStateHelper_OnMyUserDataReceived;
		}

		private void Start()
		{
			GameStateHelper_OnMyUserDataReceived();
		}
	}
}
