/*
 * On success, stores the platform and token in Configuration, syncs server time from BaseTime, and
 * moves the game state to logged in. On failure, it reports a failed login and defers to the base
 * handler.
 */
using UnityEngine;

namespace Assets.Script.Client.PacketHandlers
{
    public class LoginReply : GenericPacketHandler<Packets.LoginReply>
    {
        public override void Do()
        {
            Configuration.Platform = Packet.Platform;
            Configuration.Token = Packet.Token;

            TimeHelper.SetServerTime(Packet.BaseTime);

            GameStateHelper.Login();
        }

        public override void DoWhenFailed()
        {
            if (Packet.Result == "-2")
            {
                MessageBoxPanel.ShowOkOnly("클라이언트가 업데이트 되었습니다!", () =>
                {
                    Application.Quit();
                    Application.OpenURL($"market://details?id={Application.identifier}");
                });
            }

            GameStateHelper.LoginFailed();
            base.DoWhenFailed();
        }
    }
}
