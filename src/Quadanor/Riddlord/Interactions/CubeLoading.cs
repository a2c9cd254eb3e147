/*
 * One frame after start, sets the CubeSolvedInSave condition from saved data. If a save exists for
 * Location_01, it reads the current user's player reactions for the active scene. The condition
 * becomes true when any reaction's NameGO is CubeSolvedInteraction.
 */
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Riddlord.Interactions{
	public class CubeLoading : MonoBehaviour {

		public Condition CubeSolvedInSave;

		private string m_cubeSolvedInSaveKey{
			get{
				return ProfilesManager.GetCurrentUser().UserID + "_CUBE_SOLVED_IN_SAVE";
			}
		}

		IEnumerator Start () {
			yield return null;
			CubeSolvedInSave.satisfied = LoadState();
		}
	
		public bool LoadState(){
			if(Saver.ifSaved(TransitionManager.Scenes.Location_01.ToString())){	
				// This path uses the user ID and the active scene's name, while the save check
				// above uses Location_01.
				MetaPlayerReact MPR = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");
		
				// No save, no reactions or no matching name all give false.
				if(MPR.PlayerReactions != null && MPR.PlayerReactions.Length > 0){
					for(int i = MPR.PlayerReactions.Length - 1; i >= 0 ; i--){
						if(MPR.PlayerReactions[i].NameGO.Equals("CubeSolvedInteraction"))
							return true;
					}
		
					return false;
				}
		
				return false;
			}
			return false;
		}
	}
}
