/*
 * A serializable holder for eleven UINavAction references in three groups: face-button actions,
 * directional actions, and start and bumper actions. This lets one field assign a whole set of
 * navigation actions.
 */
using System;
using Branevia.HorizonChase.UINavigation.UIAction;
using UnityEngine;

namespace Branevia.HorizonChase.UINavigation.Helper
{
    [Serializable]
    public class UINavActionGroup
    {
        public UINavAction ConfirmAction;
        public UINavAction CancelAction;
        public UINavAction OptionAction;
        public UINavAction ExtraAction;

        public UINavAction UpAction;
        public UINavAction DownAction;
        public UINavAction LeftAction;
        public UINavAction RightAction;

        public UINavAction StartAction;
        public UINavAction LeftBumperAction;
        public UINavAction RightBumperAction;
    }
}
