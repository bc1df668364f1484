/*
 * Turns the Happy input action into the shared slack flag. Pressing sets the flag true and plays
 * the audio source; releasing pauses the audio and sets the flag false. While the slack and
 * boss-turned flags are both true, neither press nor release changes the slack flag, so a caught
 * player stays caught.
 */
using Obvious.Soap;
using UnityEngine;

/*本段是由 GARTADORKit Tools 自动生成的代码 ↓*/
namespace GARTADOR.Manager
{
	public class InputManager : MonoBehaviour
	{
		private PlayerControl InputActions;

		[Header("Var")]
		[SerializeField]
		private BoolVariable Bool_玩家摸鱼;

		[SerializeField]
		private BoolVariable Bool_老板回头;

		[SerializeField]
		private BoolVariable Bool_摸鱼成功;

		[Space, Header("Event")]
		[SerializeField]
		private ScriptableEventNoParam Event_暂停游戏;

		[Space, Header("Audio")]
		[SerializeField]
		private AudioSource m_AudioSource;

		private void Awake()
		{
			// The action map is created and enabled in Awake, which runs before OnEnable
			// subscribes to its actions; OnDestroy disables it.
			InputActions = new PlayerControl();
			InputActions.GamePlay.Enable();
		}

		private void Start()
		{
		}

		private void OnEnable()
		{
			InputActions.GamePlay.Happy.started += Happy_started;
			InputActions.GamePlay.Happy.canceled += Happy_canceled;
			InputActions.GamePlay.Pause.started += Pause_started;
		}

		private void OnDisable()
		{
			InputActions.GamePlay.Happy.started -= Happy_started;
			InputActions.GamePlay.Happy.canceled -= Happy_canceled;
			InputActions.GamePlay.Pause.started -= Pause_started;
		}

		private void OnDestroy()
		{
			InputActions.GamePlay.Disable();
		}

		private void Happy_started(UnityEngine.InputSystem.InputAction.CallbackContext callback)
		{
			if (Bool_玩家摸鱼.Value && Bool_老板回头.Value)
			{
				return;
			}
			Bool_玩家摸鱼.Value = true;
			m_AudioSource.Play();
		}

		private void Happy_canceled(UnityEngine.InputSystem.InputAction.CallbackContext callback)
		{
			// The audio pauses on every release, even when the flag is left unchanged.
			m_AudioSource.Pause();
			if (Bool_玩家摸鱼.Value && Bool_老板回头.Value)
			{
				return;
			}
			Bool_玩家摸鱼.Value = false;
		}

		private void Pause_started(UnityEngine.InputSystem.InputAction.CallbackContext callback)
		{
		}
	}
}
/*本段是由 GARTADORKit Tools 自动生成的代码 ↑*/
