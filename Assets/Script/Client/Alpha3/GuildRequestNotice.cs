/*
 * Runs the guild request notice, whose root stays visible while any request is unchecked. Each
 * click resolves requests in priority order. Invitations come first, then sign-up requests; each
 * is answered through a yes/no/cancel box whose two callbacks mark the request checked and write
 * the answer into the Command object. When neither is present, every remaining unchecked request
 * is marked checked and their messages are shown together. Each update also consumes cancel
 * requests: it removes the invitation or sign-up being cancelled and posts the cancel's message as
 * a system message.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class GuildRequestNotice : ListenerObject
    {
        public GameObject _root;

        // Cancel requests stay as notices until acknowledged, so each is posted only once.
        readonly HashSet<GuildRequest> _posted = new HashSet<GuildRequest>();

        void Awake()
        {
            GuildRequestListening = true;
        }

        public void OnClick()
        {
            // The array keeps the same requests for the joined message below, even after they are
            // marked checked.
            var requests = CharacterManager.Me.GuildRequestCenter.AllUnchekeds.ToArray();

            var invite = requests.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.Invitation);

            if (invite != null)
            {
                // Both callbacks send the invitation's guild instance id; only the approval flag
                // differs, true for the first callback and false for the second.
                MessageBoxPanel.ShowYesNoCancel(invite.Message, () =>
                {
                    invite.Checked = true;
                    CharacterManager.Me.Command.GuildMemberInvitationAcceptanceApproval = true;
                    CharacterManager.Me.Command.GuildMemberInvitationAcceptanceGuildInstanceId = invite.Record.TargetGuildDataRecord.InstanceId;
                }, () =>
                {
                    invite.Checked = true;
                    CharacterManager.Me.Command.GuildMemberInvitationAcceptanceApproval = false;
                    CharacterManager.Me.Command.GuildMemberInvitationAcceptanceGuildInstanceId = invite.Record.TargetGuildDataRecord.InstanceId;
                });
            }
            else
            {
                // Sign-ups are considered only when no unchecked invitation exists, so a click
                // answers at most one invitation or sign-up.
                var signup = requests.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.SignUp);

                if (signup != null)
                {
                    MessageBoxPanel.ShowYesNoCancel(signup.Message, () =>
                    {
                        signup.Checked = true;
                        CharacterManager.Me.Command.GuildMemberSignUpAcceptCharacterInstanceId = signup.Record.TargetCharacterDataRecord.InstanceId;
                    }, () =>
                    {
                        signup.Checked = true;
                        CharacterManager.Me.Command.GuildMemberSignUpRejectCharacterInstanceId = signup.Record.TargetCharacterDataRecord.InstanceId;
                    });
                }
                else
                {
                    // Only requests of other types reach this point. They are all acknowledged at
                    // once, and their messages are joined one per line into a single box.
                    foreach (var request in requests)
                    {
                        request.Checked = true;
                    }

                    MessageBoxPanel.ShowOkOnly(string.Join(Environment.NewLine, requests.Select(t => t.Message)));
                }
            }

            // The update runs right away so the notice's visibility reflects the requests this
            // click marked checked.
            OnUpdate();
        }

        protected override void OnUpdate()
        {
            {
                // An invitation-cancel request not yet posted removes the matching invitation for
                // the same guild and posts its message as a system message.
                var canceller = CharacterManager.Me.GuildRequestCenter.All.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.InvitationCancel && !_posted.Contains(t));

                // Each update handles at most one new invitation cancel; any further ones wait for
                // later updates.
                if (canceller != null)
                {
                    // The invitation is matched by target guild instance id. If none is found, the
                    // cancel message is still posted and the cancel is still recorded.
                    var request = CharacterManager.Me.GuildRequestCenter.All.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.Invitation && t.Record.TargetGuildDataRecord.InstanceId == canceller.Record.TargetGuildDataRecord.InstanceId);

                    if (request != null)
                    {
                        GuildRequestManager.Remove(request);
                    }

                    MessageManager.AddNewSystemMessage(canceller.Message);
                    _posted.Add(canceller);
                }
            }

            {
                // Sign-up cancels follow the same flow, except the sign-up is matched by target
                // character instance id.
                var canceller = CharacterManager.Me.GuildRequestCenter.All.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.SignUpCancel && !_posted.Contains(t));

                if (canceller != null)
                {
                    var request = CharacterManager.Me.GuildRequestCenter.All.FirstOrDefault(t => t.Record.Request == DataType.GuildRequestType.SignUp && t.Record.TargetCharacterDataRecord.InstanceId == canceller.Record.TargetCharacterDataRecord.InstanceId);

                    if (request != null)
                    {
                        GuildRequestManager.Remove(request);
                    }

                    MessageManager.AddNewSystemMessage(canceller.Message);
                    _posted.Add(canceller);
                }
            }

            // Visibility is decided after the cancel handling in the same update, so it reflects
            // any removals made there.
            _root.SetActive(CharacterManager.Me.GuildRequestCenter.AllUnchekeds.Any());
        }
    }
}
