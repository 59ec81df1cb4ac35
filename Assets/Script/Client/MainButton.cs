/*
 * Click handler that sets PlayEnd on the command of CharacterManager.Me.
 */
using UnityEngine;

namespace Assets.Script.Client
{
  public class MainButton : MonoBehaviour
  {
    public void OnClick()
    {
      CharacterManager.Me.Command.PlayEnd = true;
    }
  }
}
