/*
 * Serializable game states, from the main menu through playing and pause to cinematic.
 */
using UnityEngine;

[System.Serializable]
public enum EGameState {
    eSTATE_MAIN_MENU,	eSTATE_PLAYING,	eSTATE_PAUSED , eSTATE_TUTORIAL,	eSTATE_CINEMATIC

}
