/*
 * Lazily created single instance that keeps coin, flip-all and bomb counts in memory.
 */
namespace Scripts.DataLayer {
    public class GameData {
        /// <summary>
        /// Private, so GetInstance is the only way to obtain the object.
        /// </summary>
        private GameData() {
        }
        
        static GameData instance;    

        public static GameData GetInstance()
        {
            // Creates the instance on first request and returns that same one afterwards.
            if(instance == null)
            {
                instance = new GameData();
            }

            return instance;
        }

        public int CoinCount
        {
            get;
            set;
        }

        public int FlipAllCount
        {
            get;
            set;
        }

        public int BombCount
        {
            get;
            set;
        }
    }    
}
