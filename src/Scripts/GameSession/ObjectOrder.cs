/*
 * Integer order constants, grouped into gameplay layers from 0 to 8 and general bases for dialogs
 * and story, which sit above them.
 */
namespace Scripts.GameSession
{
    public class ObjectOrder {
        public static class GamePlay {
            public const int GameBackgroundOrder = 0;
            public const int GameForegroundOrder = 1;
            public const int TileBgOrder = 2;
            public const int TileFgOrder = 3;
            public const int WorldLightboxOrder = 4;
            public const int WorldKingOrder = 5;
            public const int TimerBarOrder = 6;
            public const int TimerLineOrder = 7;
            /// <summary>
            /// Shares the value 7 with TimerLineOrder.
            /// </summary>
            public const int ItemUILineBackOrder = 7;
            public const int ItemUILineFrontOrder = 8;
        }

        public static class General {
            public const int DialogBaseOrder = 12;
            public const int StoryBaseOrder = 16;
        }
    }
}
