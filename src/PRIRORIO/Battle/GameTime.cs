/*
 * Keeps one shared game clock, created on first use. Init zeroes it. Each UpdateTime call
 * multiplies Unity's Time.deltaTime by Time.timeScale, stores the result as deltaTime and adds it
 * to gameTime. Guard and PointGuard read that deltaTime to count down their waits.
 */
using UnityEngine;

namespace PRIRORIO.Battle
{
    public class GameTime
    {
    	private static GameTime _instance = null;
        public GameTime() { }

    	public static GameTime instance
    	{
    		get
    		{
    			if (_instance == null)
    			{
    				_instance = new GameTime();
    			}
    			return _instance;
    		}
    	}

        public float gameTime
        {
            get;
            private set;
        }

        public float deltaTime
        {
            get;
            private set;
        }

        public float timeScale
        {
            get { return Time.timeScale; }
        }

        public void Init()
        {
            gameTime = 0;
            deltaTime = 0;
        }

        public void UpdateTime()
        {
            deltaTime = Time.deltaTime * Time.timeScale;
            gameTime += deltaTime;
        }

    }
}
