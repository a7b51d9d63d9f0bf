/*
 * Picks random weak spots on an AI character. Start reads candidate spots for the character type
 * from an XML file, trims the slot count to the number of distinct candidate names and makes one
 * hidden particle effect per slot. Init fills each slot with a candidate whose name no earlier
 * slot holds and attaches its effect. End empties the slots and hides the effects again, so Init
 * and End can alternate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;

//------------------------------------------------
//
// Class: WeakSpots
//
// Description:  Class in charge of updating the weakspot that the anuy should have. The weaskpot dictate the weakness spot of the markus that can be shot.
//  
// Revision History:
// Fri 11 Nov 2011 15:21:00 - Class Created
//------------------------------------------------

[System.Serializable]
public class EffectiveWeakSpot
{
	public GameObject spot;
	public GameObject effect;
	/// <summary>
	/// Starts true and End sets it back to true; nothing in this file reads it.
	/// </summary>
	public bool enabled;
	
	public EffectiveWeakSpot() 
	{
		enabled = true;
	}
}

[System.Serializable]
public class WeakSpots : MonoBehaviour
{
		private GameObject[] weakSpotsCandidates;
		/// <summary>
		/// Requested number of slots from the inspector, lowered in Start to the number of distinct
		/// candidate names.
		/// </summary>
		public int weakSpotsCount;
		[System.NonSerialized]
		public EffectiveWeakSpot[] currentWeakSpots;		
		public GameObject weakSpotParticleEffect;
	
		private AIBase aiController;
		private Transform mTransform;
	
		public WeakSpots() 
		{
		}
		
		[System.NonSerialized]
		static string XMLFile = "XML/weak_spots";
		
		virtual public void Start ()
		{
				// Cached before ParseXML, which reads its characterType to choose the XML section.
				aiController = (AIBase)gameObject.GetComponent(typeof(AIBase));
				
				mTransform = transform;
				
				// Candidates come back as a GameObject array; with names head, arm and head and a
				// requested count of 3, the next line lowers the count to 2.
				weakSpotsCandidates = (GameObject[])ParseXML();
				
				// Init gives each slot a distinctly named spot, so there are no more slots than names.
				weakSpotsCount = Mathf.Min(weakSpotsCount, new System.Collections.Generic.HashSet<string>(Array.ConvertAll(weakSpotsCandidates, c => c ? c.name : null)).Count);
				
				// One pooled particle effect is made per slot, if there is one, hidden until Init
				// places it.
				currentWeakSpots = new EffectiveWeakSpot[weakSpotsCount];
			
				for (int i = 0; i <currentWeakSpots.Length; i++)
				{
					currentWeakSpots[i] = new EffectiveWeakSpot();
					if (weakSpotParticleEffect)
					{
						currentWeakSpots[i].effect = (GameObject)Instantiate(weakSpotParticleEffect);
						currentWeakSpots[i].effect.transform.parent = GameUtils.dynamicObjects.transform;
						currentWeakSpots[i].effect.SetActive(false);
					}
				}
		}
		
		virtual public void Init ()
		{
				int randWeakSpot;
				// With no candidates, Init leaves every slot empty.
				if (weakSpotsCandidates.Length > 0)
				{
						// i advances only when a draw is accepted, so the loop keeps redrawing
						// until every slot holds a distinct name.
						for (int i = 0; i < weakSpotsCount; )
						{
								randWeakSpot = UnityEngine.Random.Range(0, weakSpotsCandidates.Length);
								if (!IsWeakSpotAlreadyAssigned(i, randWeakSpot))
								{
										currentWeakSpots[i].spot = weakSpotsCandidates[randWeakSpot];
									
										if (weakSpotParticleEffect)
										{
											currentWeakSpots[i].effect.SetActive(true);
											currentWeakSpots[i].effect.transform.position = currentWeakSpots[i].spot.gameObject.transform.position;
											currentWeakSpots[i].effect.transform.rotation = currentWeakSpots[i].spot.gameObject.transform.rotation;
											// Parenting the effect to the spot makes it follow the
											// character's moving body part.
											currentWeakSpots[i].effect.transform.parent = currentWeakSpots[i].spot.gameObject.transform;
										}
									
										i++;
								}
						}
				}
		}
	
		/// <summary>
		/// Undoes Init; the effects stay pooled for the next Init.
		/// </summary>
		virtual public void End ()
		{
			for (int i = 0; i < weakSpotsCount; i++)
			{			
					currentWeakSpots[i].spot = null;
					currentWeakSpots[i].enabled = true;
					
					if (currentWeakSpots[i].effect)
					{
						currentWeakSpots[i].effect.SetActive(false);
					}
			}
		}
	
		virtual public bool IsWeakSpotAlreadyAssigned(int currentIndex, int randWeakSpot)
		{
				// Checks by name only the slots filled so far, 0 to currentIndex-1; with slot 0
				// holding head, another head candidate is rejected.
				for (int i = 0; i < currentIndex; i++)
				{
					if (weakSpotsCandidates[randWeakSpot].name == currentWeakSpots[i].spot.name)
							return true;
				}
			
				return false;
		}
		
		virtual public Array ParseXML ()
		{
				GameObject bodyPart = null;
				String parsedProperty = null;
				
				IEnumerator xmlIter = XMLParser.Parse(XMLFile);
				XmlNode xmlNode = null;
				XmlAttributeCollection xmlAttributes = null;
				UnityScript.Lang.Array aiCandidates = new UnityScript.Lang.Array();
				while (xmlIter.MoveNext())
				{
						xmlNode = (XmlNode) xmlIter.Current;
						// Only top-level nodes whose type attribute equals the character type's
						// enum name are read.
						if (aiController.characterType.ToString() == xmlNode.Attributes["type"].Value)
						{
								var childNodeIter = xmlNode.ChildNodes.GetEnumerator();
								while (childNodeIter.MoveNext())
								{
										var childNode = childNodeIter.Current as XmlNode;
										xmlAttributes = childNode.Attributes;
										
										parsedProperty = xmlAttributes["type"].Value;
										
										if (parsedProperty == "body_part")
										{
												// body_part entries reuse an existing descendant
												// found by name.
												bodyPart = GameUtils.FindInChildren(gameObject, xmlAttributes["name"].Value);
										}
										else if (parsedProperty == "not_body_part")
										{
												Transform parent = null;
												parent = GameUtils.FindInChildren(gameObject, xmlAttributes["parent"].Value).transform;
												
												Vector3 pos;
												pos.x = UnityScript.Lang.UnityBuiltins.parseFloat(xmlAttributes["x"].Value);
												pos.y = UnityScript.Lang.UnityBuiltins.parseFloat(xmlAttributes["y"].Value);
												pos.z = UnityScript.Lang.UnityBuiltins.parseFloat(xmlAttributes["z"].Value);
												
												// not_body_part entries create a new empty object
												// under the named parent at the parsed local offset.
												bodyPart = new GameObject();
												bodyPart.name = xmlAttributes["name"].Value;
												bodyPart.transform.parent = parent;
												bodyPart.transform.localPosition = pos;
										}
												
										aiCandidates.Push(bodyPart);
								}
						}
				}
				// Converted to a GameObject array in XML order, which Start casts.
				return aiCandidates.ToBuiltin(typeof(GameObject));
		}
}
