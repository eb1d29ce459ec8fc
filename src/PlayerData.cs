using UnityEngine;
using System.Collections.Generic;

public class PlayerData : PlayerBaseData
{
    #region Properties
    /// <summary>
    /// Camera script of level
    /// </summary>
    public CameraScript cameraScript;
    
    /// <summary>
    /// Player script of level
    /// </summary>
    public PlayerController playerScript;
    
    /// <summary>
    /// Score
    /// </summary>
    public int score;
    
    #region Health
    /// <summary>
    /// Current health
    /// </summary>
    public float health = 100;//critical, used in runner!
    #endregion

    /// <summary>
    /// Projectiles
    /// </summary>
    public List<GameObject> WeaponParticleSystems;
    #endregion
    
    #region Methods
    /// <summary>
    /// Create a new pPlayer
    /// </summary>
    public PlayerData(string aPlayerName) : base(aPlayerName)
    {
		//Add to player-Data list
		//
		GameData.playerList.Add(this);
    }
    
    public void NewGame()
    {
        // New game resets health and score; a retry keeps the score.
        health = 100;
        score = 0;
    }
    
    public void RetryLevel()
    {
        health = 100;
    }
    public void NextLevel()
    {
    }
    public void QuitLevel()
    {
    }
    #endregion
}
