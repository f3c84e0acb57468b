/*
 * Single on-screen notice, reached through Singleton<HudText>: Show sets the text, picks one of
 * four preset colors and replays the "ShowHudText" animation.
 */
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Game
{
    public class HudText : Singleton<HudText>
    {
       public Animation Animation;
       public Text Text;
       public Color WhiteColor;
       public Color YellowColor;
       public Color RedColor;
       public Color GreenColor;


       public void Show(string text, HudTextColor color)
       {
           Text.text = text;
           // A HudTextColor value outside these four cases keeps the previous color.
           switch (color)
           {
               case HudTextColor.Green:
                   Text.color = GreenColor;
                   break;
               case HudTextColor.Red:
                   Text.color = RedColor;
                   break;
               case HudTextColor.White:
                   Text.color = WhiteColor;
                   break;
               case HudTextColor.Yellow:
                   Text.color = YellowColor;
                   break;
           }

           Animation.Play("ShowHudText");
       }
    }
}
