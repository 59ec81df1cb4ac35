/*
 * Builds modal message boxes from a prefab loaded from Resources and parented to a scene Canvas.
 * Each public Show* method calls the private Show, which stores the text and up to three callbacks
 * by position. It then turns on one of the prefab's button sets, binds those buttons to the first,
 * second and third slots, and picks which slot Escape triggers. Clicking a slot's button, or
 * releasing Escape, runs that slot's callback and then destroys the panel. The returned instance
 * lets callers relabel the bound buttons or reach them through the slot properties before the user
 * answers.
 */
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    /// <summary>
    /// プログラムからMessageBoxを出すクラス
    /// </summary>
    public class MessageBoxPanel : MonoBehaviour
    {
        // View側の要素
        public Button _1okButton;
        /// <summary>
        /// Each choice layout has its own button set in the prefab: "_1" for one choice, "_2" for
        /// two and "_3" for three. The Show* methods switch on only the set they use.
        /// </summary>
        public Text _1okButtonText;
        /// <summary>
        /// The two-choice set. A two-choice method turns on two of these six buttons, and Show*
        /// sets the active state of every button in all three sets.
        /// </summary>
        public Button _2cancelButton;
        public Text _2cancelButtonText;
        public Button _2noButton;
        public Text _2noButtonText;
        public Button _2okButton;
        public Text _2okButtonText;
        public Button _2retryButton;
        public Text _2retryButtonText;
        public Button _2yesButton;
        public Text _2yesButtonText;
        /// <summary>
        /// The three-choice set. ShowAbortRetryIgnore uses abort, retry and ignore, and
        /// ShowYesNoCancel uses yes, no and cancel.
        /// </summary>
        public Button _3abortButton;
        public Text _3abortButtonText;
        public Button _3cancelButton;
        public Text _3cancelButtonText;
        public Button _3ignoreButton;
        public Text _3ignoreButtonText;
        public Button _3noButton;
        public Text _3noButtonText;
        public Button _3retryButton;
        public Text _3retryButtonText;
        public Button _3yesButton;
        public Text _3yesButtonText;
        /// <summary>
        /// The private Show writes the message string here before any buttons are set up.
        /// </summary>
        public Text _contentText;

        // escapeキー押下時のコールバック
        Action _cancelAction;

        // 選択肢ボタン、テキスト、コールバック
        Button _firstButton;
        /// <summary>
        /// Every public Show* binds this slot, so it is not null on a panel they return. Callers
        /// can use it, for example, to change the button's interactable state after the box is
        /// shown.
        /// </summary>
        public Button FirstButton { get { return _firstButton; } }
        Text _firstText;
        /// <summary>
        /// With no button bound to this slot, reading the text gives an empty string and setting it
        /// does nothing, so callers need no null check.
        /// </summary>
        public string FirstText { get { return _firstText != null ? _firstText.text : string.Empty; } set { if (_firstText != null) _firstText.text = value; } }
        /// <summary>
        /// Filled by Show from its first callback argument. It may be null, and then a click only
        /// closes the box.
        /// </summary>
        Action _onFirst;

        /// <summary>
        /// Stays null after ShowOkOnly, so SecondButton gives null there.
        /// </summary>
        Button _secondButton;
        Text _secondText;
        public Button SecondButton { get { return _secondButton; } }
        /// <summary>
        /// After ShowOkOnly no text is bound here, so reading gives an empty string and writing has
        /// no effect.
        /// </summary>
        public string SecondText { get { return _secondText != null ? _secondText.text : string.Empty; } set { if (_secondText != null) _secondText.text = value; } }
        Action _onSecond;

        /// <summary>
        /// Only ShowAbortRetryIgnore and ShowYesNoCancel bind this slot. In every other layout it
        /// stays null.
        /// </summary>
        Button _thirdButton;
        Text _thirdText;
        public Button ThirdButton { get { return _thirdButton; } }
        /// <summary>
        /// In the one- and two-choice layouts the third text stays unbound, so this property reads
        /// as empty and ignores writes.
        /// </summary>
        public string ThirdText { get { return _thirdText != null ? _thirdText.text : string.Empty; } set { if (_thirdText != null) _thirdText.text = value; } }
        Action _onThird;

        /// <summary>
        /// PanelにアタッチされているButtonたち
        /// </summary>
        IEnumerable<Button> AllButtons
        {
            // Lazy iterator: the slot fields are read when the sequence is enumerated, not when
            // the property is fetched. Unbound slots are skipped, so ShowOkCancel yields just the
            // OK and Cancel buttons.
            get
            {
                if (_firstButton != null)
                    yield return _firstButton;
                if (_secondButton != null)
                    yield return _secondButton;
                if (_thirdButton != null)
                    yield return _thirdButton;
            }
        }

        /// <summary>
        /// The callback runs before the panel is destroyed, so it can still read the panel's state.
        /// Each click closes the box exactly once.
        /// </summary>
        public void OnClickFirst()
        {
            // The null check lets a layout leave a slot's callback empty without breaking the
            // close.
            if (_onFirst != null)
                _onFirst();
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs the second stored callback. In ShowOkCancel and ShowRetryCancel that is onCancel,
        /// and in ShowYesNo it is onNo.
        /// </summary>
        public void OnClickSecond()
        {
            // Escape also reaches this method through _cancelAction in the two-choice layouts.
            if (_onSecond != null)
                _onSecond();
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs the third stored callback. A layout that passes only two callbacks leaves this slot
        /// empty.
        /// </summary>
        public void OnClickThird()
        {
            if (_onThird != null)
                _onThird();
            Destroy(gameObject);
        }

        /// <summary>
        /// MessageBoxを表示する - 3択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onFirst"></param>
        /// <param name="onSecond"></param>
        /// <param name="onThird"></param>
        /// <returns></returns>
        static MessageBoxPanel Show(string str, Action onFirst, Action onSecond, Action onThird)
        {
            // The prefab is loaded by name on every call, and each call creates a new, separate
            // box. Opening two boxes gives two panels that each answer clicks and Escape on their
            // own.
            var prefab = Resources.Load<GameObject>("MessageBoxPanel");
            var go = Instantiate(prefab);
            // Passing false keeps the prefab's local layout values instead of its world position,
            // so the box sits inside the Canvas as the prefab defines it. The Canvas used is
            // whichever one FindObjectOfType returns first.
            go.transform.SetParent(FindObjectOfType<Canvas>().transform, false);

            // The component is taken from the new instance, not from the prefab asset, so every
            // box has its own slots and callbacks.
            var messageBoxPanel = go.GetComponent<MessageBoxPanel>();
            messageBoxPanel._contentText.text = str;
            // The slots start empty. The public caller binds only the ones its layout uses, and
            // the null checks elsewhere depend on the rest staying null.
            messageBoxPanel._firstButton = null;
            messageBoxPanel._firstText = null;
            // Callbacks are stored by position only. Which button runs which one depends on the
            // slot bindings the caller makes afterward.
            messageBoxPanel._onFirst = onFirst;
            messageBoxPanel._onSecond = onSecond;
            messageBoxPanel._onThird = onThird;
            messageBoxPanel._secondButton = null;
            messageBoxPanel._secondText = null;
            messageBoxPanel._thirdButton = null;
            messageBoxPanel._thirdText = null;
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 3択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onAbort"></param>
        /// <param name="onRetry"></param>
        /// <param name="onIgnore"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowAbortRetryIgnore(string str, Action onAbort = null, Action onRetry = null, Action onIgnore = null)
        {
            // The slot order here decides which callback each button and Escape run. When changing
            // this, check the order against the first/second/third assignments below.
            var messageBoxPanel = Show(str, onAbort, onRetry, onIgnore);
            // All twelve prefab buttons get an explicit state, so the prefab's default visibility
            // never leaks into this layout.
            messageBoxPanel._1okButton.gameObject.SetActive(false);
            messageBoxPanel._2cancelButton.gameObject.SetActive(false);
            messageBoxPanel._2noButton.gameObject.SetActive(false);
            messageBoxPanel._2okButton.gameObject.SetActive(false);
            messageBoxPanel._2retryButton.gameObject.SetActive(false);
            messageBoxPanel._2yesButton.gameObject.SetActive(false);
            messageBoxPanel._3abortButton.gameObject.SetActive(true);
            messageBoxPanel._3cancelButton.gameObject.SetActive(false);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(true);
            messageBoxPanel._3noButton.gameObject.SetActive(false);
            messageBoxPanel._3retryButton.gameObject.SetActive(true);
            messageBoxPanel._3yesButton.gameObject.SetActive(false);
            // Escape acts like the first button.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickFirst;
            messageBoxPanel._firstButton = messageBoxPanel._3abortButton;
            messageBoxPanel._firstText = messageBoxPanel._3abortButtonText;
            messageBoxPanel._secondButton = messageBoxPanel._3retryButton;
            messageBoxPanel._secondText = messageBoxPanel._3retryButtonText;
            messageBoxPanel._thirdButton = messageBoxPanel._3ignoreButton;
            messageBoxPanel._thirdText = messageBoxPanel._3ignoreButtonText;
            // This must come after the slot assignments. If it came first, AllButtons would yield
            // nothing, because Show left every slot null.
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 2択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onOk"></param>
        /// <param name="onCancel"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowOkCancel(string str, Action onOk = null, Action onCancel = null)
        {
            // Two callbacks fill slots one and two. The third is null, so the Cancel button in the
            // second slot runs onCancel.
            var messageBoxPanel = Show(str, onOk, onCancel, null);
            messageBoxPanel._1okButton.gameObject.SetActive(false);
            messageBoxPanel._2cancelButton.gameObject.SetActive(true);
            messageBoxPanel._2noButton.gameObject.SetActive(false);
            messageBoxPanel._2okButton.gameObject.SetActive(true);
            messageBoxPanel._2retryButton.gameObject.SetActive(false);
            messageBoxPanel._2yesButton.gameObject.SetActive(false);
            messageBoxPanel._3abortButton.gameObject.SetActive(false);
            messageBoxPanel._3cancelButton.gameObject.SetActive(false);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(false);
            messageBoxPanel._3noButton.gameObject.SetActive(false);
            messageBoxPanel._3retryButton.gameObject.SetActive(false);
            messageBoxPanel._3yesButton.gameObject.SetActive(false);
            // Escape acts like Cancel, which sits in the second slot.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickSecond;
            // OK is bound first to match onOk, the first callback passed to Show.
            messageBoxPanel._firstButton = messageBoxPanel._2okButton;
            messageBoxPanel._firstText = messageBoxPanel._2okButtonText;
            messageBoxPanel._secondButton = messageBoxPanel._2cancelButton;
            messageBoxPanel._secondText = messageBoxPanel._2cancelButtonText;
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 2択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onRetry"></param>
        /// <param name="onCancel"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowRetryCancel(string str, Action onRetry = null, Action onCancel = null)
        {
            // onRetry goes to the first slot and onCancel to the second, matching the Retry and
            // Cancel bindings below.
            var messageBoxPanel = Show(str, onRetry, onCancel, null);
            messageBoxPanel._1okButton.gameObject.SetActive(false);
            messageBoxPanel._2cancelButton.gameObject.SetActive(true);
            messageBoxPanel._2noButton.gameObject.SetActive(false);
            messageBoxPanel._2okButton.gameObject.SetActive(false);
            messageBoxPanel._2retryButton.gameObject.SetActive(true);
            messageBoxPanel._2yesButton.gameObject.SetActive(false);
            messageBoxPanel._3abortButton.gameObject.SetActive(false);
            messageBoxPanel._3cancelButton.gameObject.SetActive(false);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(false);
            messageBoxPanel._3noButton.gameObject.SetActive(false);
            messageBoxPanel._3retryButton.gameObject.SetActive(false);
            messageBoxPanel._3yesButton.gameObject.SetActive(false);
            // Escape acts like Cancel, which sits in the second slot.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickSecond;
            // The Retry button takes the first slot, so clicking it runs onRetry through
            // OnClickFirst.
            messageBoxPanel._firstButton = messageBoxPanel._2retryButton;
            messageBoxPanel._firstText = messageBoxPanel._2retryButtonText;
            messageBoxPanel._secondButton = messageBoxPanel._2cancelButton;
            messageBoxPanel._secondText = messageBoxPanel._2cancelButtonText;
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 1択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onOk"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowOkOnly(string str, Action onOk = null)
        {
            // Only the first slot is used. The second and third callbacks and buttons stay null.
            var messageBoxPanel = Show(str, onOk, null, null);
            messageBoxPanel._1okButton.gameObject.SetActive(true);
            messageBoxPanel._2cancelButton.gameObject.SetActive(false);
            messageBoxPanel._2noButton.gameObject.SetActive(false);
            messageBoxPanel._2okButton.gameObject.SetActive(false);
            messageBoxPanel._2retryButton.gameObject.SetActive(false);
            messageBoxPanel._2yesButton.gameObject.SetActive(false);
            messageBoxPanel._3abortButton.gameObject.SetActive(false);
            messageBoxPanel._3cancelButton.gameObject.SetActive(false);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(false);
            messageBoxPanel._3noButton.gameObject.SetActive(false);
            messageBoxPanel._3retryButton.gameObject.SetActive(false);
            messageBoxPanel._3yesButton.gameObject.SetActive(false);
            // Escape acts like OK, the only button.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickFirst;
            // The single-choice set has one button, and it is bound to the only slot in use.
            messageBoxPanel._firstButton = messageBoxPanel._1okButton;
            messageBoxPanel._firstText = messageBoxPanel._1okButtonText;
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 2択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onYes"></param>
        /// <param name="onNo"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowYesNo(string str, Action onYes = null, Action onNo = null)
        {
            // onYes is first and onNo is second. With Escape tied to the second slot, releasing
            // Escape runs onNo.
            var messageBoxPanel = Show(str, onYes, onNo, null);
            messageBoxPanel._1okButton.gameObject.SetActive(false);
            messageBoxPanel._2cancelButton.gameObject.SetActive(false);
            messageBoxPanel._2noButton.gameObject.SetActive(true);
            messageBoxPanel._2okButton.gameObject.SetActive(false);
            messageBoxPanel._2retryButton.gameObject.SetActive(false);
            messageBoxPanel._2yesButton.gameObject.SetActive(true);
            messageBoxPanel._3abortButton.gameObject.SetActive(false);
            messageBoxPanel._3cancelButton.gameObject.SetActive(false);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(false);
            messageBoxPanel._3noButton.gameObject.SetActive(false);
            messageBoxPanel._3retryButton.gameObject.SetActive(false);
            messageBoxPanel._3yesButton.gameObject.SetActive(false);
            // Escape runs whatever the second slot holds, just as clicking it would.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickSecond;
            // Yes fills the first slot and No fills the second. Unlike ShowOkCancel, no Cancel
            // button exists in this layout.
            messageBoxPanel._firstButton = messageBoxPanel._2yesButton;
            messageBoxPanel._firstText = messageBoxPanel._2yesButtonText;
            messageBoxPanel._secondButton = messageBoxPanel._2noButton;
            messageBoxPanel._secondText = messageBoxPanel._2noButtonText;
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// MessageBoxを表示する - 3択
        /// </summary>
        /// <param name="str"></param>
        /// <param name="onYes"></param>
        /// <param name="onNo"></param>
        /// <param name="onCancel"></param>
        /// <returns></returns>
        public static MessageBoxPanel ShowYesNoCancel(string str, Action onYes = null, Action onNo = null, Action onCancel = null)
        {
            // Example: ShowYesNoCancel("Save?", a, b, c) makes Yes run a, No run b, and both
            // Cancel and Escape run c.
            var messageBoxPanel = Show(str, onYes, onNo, onCancel);
            messageBoxPanel._1okButton.gameObject.SetActive(false);
            messageBoxPanel._2cancelButton.gameObject.SetActive(false);
            messageBoxPanel._2noButton.gameObject.SetActive(false);
            messageBoxPanel._2okButton.gameObject.SetActive(false);
            messageBoxPanel._2retryButton.gameObject.SetActive(false);
            messageBoxPanel._2yesButton.gameObject.SetActive(false);
            messageBoxPanel._3abortButton.gameObject.SetActive(false);
            messageBoxPanel._3cancelButton.gameObject.SetActive(true);
            messageBoxPanel._3ignoreButton.gameObject.SetActive(false);
            messageBoxPanel._3noButton.gameObject.SetActive(true);
            messageBoxPanel._3retryButton.gameObject.SetActive(false);
            messageBoxPanel._3yesButton.gameObject.SetActive(true);
            // Escape acts like Cancel, which sits in the third slot.
            messageBoxPanel._cancelAction = messageBoxPanel.OnClickThird;
            // This is the only layout besides ShowAbortRetryIgnore that fills all three slots. The
            // order here (yes, no, cancel) must match the callback order passed to Show above.
            messageBoxPanel._firstButton = messageBoxPanel._3yesButton;
            messageBoxPanel._firstText = messageBoxPanel._3yesButtonText;
            messageBoxPanel._secondButton = messageBoxPanel._3noButton;
            messageBoxPanel._secondText = messageBoxPanel._3noButtonText;
            messageBoxPanel._thirdButton = messageBoxPanel._3cancelButton;
            messageBoxPanel._thirdText = messageBoxPanel._3cancelButtonText;
            AudioManager.RegisterAllButtonClickSound(messageBoxPanel.AllButtons);
            return messageBoxPanel;
        }

        /// <summary>
        /// Each open panel polls the key on its own. One Escape release is handled by every box
        /// open at that moment.
        /// </summary>
        private void Update()
        {
            // GetKeyUp fires once per key release, so holding Escape does not repeat the action.
            // The sound plays even when no cancel action is set.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // _cancelAction is one of the OnClick methods, so Escape runs the chosen slot's
                // callback and destroys the panel. It stays null only if the panel was never set
                // up through a public Show*.
                if (_cancelAction != null)
                    _cancelAction();
                // Destroy takes effect at the end of the frame, so this line still runs after the
                // cancel action has closed the box.
                AudioManager.PlayClickSound();
            }
        }
    }
}
