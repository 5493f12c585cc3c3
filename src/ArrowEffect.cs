/*
 * Runs a four-arrow hit effect and a particle burst. Awake caches the arrows' renderers, parks the
 * whole object far away at startVector and hides the particle system. PositionArrows places each
 * arrow beside its own point and chains two iTween value tweens that drive the shared
 * "_Transparency" material value from 0 up to 1 and back to 0. It also starts ShootArrows, which
 * pushes the arrows outward while they grow. ResetArrows parks everything again.
 */
using UnityEngine;
using System.Collections;

public class ArrowEffect : MonoBehaviour {
				public GameObject ArrowNorth;
				public GameObject ArrowEast;
				public GameObject ArrowSouth;
				public GameObject ArrowWest;

				public Texture arrow_1;
				public Texture arrow_2;
				public Texture arrow_3;

				private Texture textureToSet;

				/// <summary>
				/// Filled in Awake in north, east, south, west order; UpdateTransparency and
				/// SetTexture apply their change to all four.
				/// </summary>
				private Renderer[] arrows;

				private GameObject _PS_go;
				private ParticleSystem _PS;

				public float yOffset = 0.1f;
				public float arrowAnimTime = 0.5f;

				/// <summary>
				/// Distant parking spot that keeps the effect out of view between uses; Awake and
				/// ResetArrows both move the root here.
				/// </summary>
				private Vector3 startVector = new Vector3(10000, 10000, 10000);

				/// <summary>
				/// Written by PositionArrows and handed to ShootArrows as the end points of the
				/// move tweens.
				/// </summary>
				Vector3 NorthTarget = Vector3.zero;
				Vector3 EastTarget = Vector3.zero;
				Vector3 SouthTarget = Vector3.zero;
				Vector3 WestTarget = Vector3.zero;

				void Awake () {
								// All four arrow objects need a Renderer, and a child
								// ParticleSystem must exist, or Awake throws.
								arrows = new Renderer[4];
								arrows[0] = ArrowNorth.GetComponent<Renderer>();
								arrows[1] = ArrowEast.GetComponent<Renderer>();
								arrows[2] = ArrowSouth.GetComponent<Renderer>();
								arrows[3] = ArrowWest.GetComponent<Renderer>();

								transform.position = startVector;

								_PS = gameObject.GetComponentInChildren<ParticleSystem>();
								_PS_go = _PS.gameObject;
								// Starts hidden; ShootParticles switches it on when a burst is
								// wanted.
								_PS_go.SetActive(false);

								iTween.Init(ArrowNorth);
								iTween.Init(ArrowEast);
								iTween.Init(ArrowSouth);
								iTween.Init(ArrowWest);
				}


				/// <summary>
				/// Callback named as iTween's "onupdate", so it receives the tweened value every
				/// frame; Renderer.material gives each arrow its own material instance.
				/// </summary>
				float UpdateTransparency(float t) {
								for (int i = 0; i < arrows.Length; i++) {
												arrows[i].material.SetFloat("_Transparency", t);
								}
								return t;
				}

				void TurnOffTransparency() {
					// Runs as the "oncomplete" of the 0-to-1 tween in PositionArrows and brings
					// the value back to 0 over 0.4 s.
					iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "UpdateTransparency"));
				}

				public void ResetArrows() {
								transform.position = startVector;

								ArrowNorth.transform.position = Vector3.zero;
								ArrowEast.transform.position = Vector3.zero;
								ArrowSouth.transform.position = Vector3.zero;
								ArrowWest.transform.position = Vector3.zero;
				}

				public void PositionArrows(Vector3 northArrowPosition, Vector3 eastArrowPosition,
				                           Vector3 southArrowPosition, Vector3 westArrowPosition) {
								// Stopping the running tweens first lets a new call take over from
								// an unfinished animation.
								iTween.Stop(ArrowNorth);
								iTween.Stop(ArrowEast);
								iTween.Stop(ArrowSouth);
								iTween.Stop(ArrowWest);

								// Arrows start at 0.2 scale so ShootArrows can grow them to full
								// size.
								ArrowNorth.transform.localScale = Vector3.one * 0.2f;
								ArrowEast.transform.localScale = Vector3.one * 0.2f;
								ArrowSouth.transform.localScale = Vector3.one * 0.2f;
								ArrowWest.transform.localScale = Vector3.one * 0.2f;

								// Each arrow sits 0.3 along its own diagonal and yOffset higher.
								// North uses +x+z, east +x-z, south -x-z and west -x+z. For
								// example, north point (2,0,5) with yOffset 0.1 gives
								// (2.3,0.1,5.3).
								ArrowNorth.transform.position = 
												new Vector3(northArrowPosition.x + 0.3f, northArrowPosition.y + yOffset, northArrowPosition.z + 0.3f);
								ArrowEast.transform.position =
												new Vector3(eastArrowPosition.x + 0.3f, eastArrowPosition.y + yOffset, eastArrowPosition.z - 0.3f);
								ArrowSouth.transform.position =
												new Vector3(southArrowPosition.x - 0.3f, southArrowPosition.y + yOffset, southArrowPosition.z - 0.3f);
								ArrowWest.transform.position =
												new Vector3(westArrowPosition.x - 0.3f, westArrowPosition.y + yOffset, westArrowPosition.z + 0.3f);

								// Targets lie 0.25 further along the same diagonal, so that north
								// arrow ends at (2.55,0.1,5.55).
								NorthTarget = new Vector3(ArrowNorth.transform.position.x + 0.25f, ArrowNorth.transform.position.y,
								                          ArrowNorth.transform.position.z + 0.25f);
								EastTarget = new Vector3(ArrowEast.transform.position.x + 0.25f, ArrowEast.transform.position.y,
								                         ArrowEast.transform.position.z - 0.25f);
								SouthTarget = new Vector3(ArrowSouth.transform.position.x - 0.25f, ArrowSouth.transform.position.y,
								                          ArrowSouth.transform.position.z - 0.25f);
								WestTarget = new Vector3(ArrowWest.transform.position.x - 0.25f, ArrowWest.transform.position.y,
								                         ArrowWest.transform.position.z + 0.25f);

								iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.3f, "easetype", iTween.EaseType.easeInCubic, "onupdate", "UpdateTransparency", "oncomplete", "TurnOffTransparency"));
								StartCoroutine(ShootArrows(NorthTarget, EastTarget, SouthTarget, WestTarget));
				}

				/// <summary>
				/// Values 1 and 2 pick arrow_1 and arrow_2. Any other value from 0 to 3, including
				/// 0, picks arrow_3. Out-of-range values log an error, and the loop still applies
				/// whatever textureToSet held before.
				/// </summary>
				public void SetTexture(int amount = 1) {
								if (amount < 0 || amount > 3) {
												Debug.LogError("Amount should be between 1 and 3");
								} else if (amount == 1) {
												textureToSet = arrow_1;
								} else if (amount == 2) {
												textureToSet = arrow_2;
								} else {
												textureToSet = arrow_3;
								}

								for (int i = 0; i < arrows.Length; i++) {
												arrows[i].material.SetTexture("_MainTex", textureToSet);
								}
				}

				/// <summary>
				/// The object is switched off and on again, so it is re-enabled on every call, even
				/// if it was already active.
				/// </summary>
				public void ShootParticles(Vector3 pos) {
								_PS.transform.position = pos;

								if (_PS_go.activeInHierarchy) {
												_PS_go.SetActive(false);
								}
								_PS_go.SetActive(true);
				}

				/// <summary>
				/// Waits 0.1 s after the fade begins, then moves and scales all four arrows over
				/// arrowAnimTime.
				/// </summary>
				IEnumerator ShootArrows(Vector3 north, Vector3 east, Vector3 south, Vector3 west) {
								yield return new WaitForSeconds(0.1f);
						iTween.MoveTo(ArrowNorth, iTween.Hash("position", north, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutCubic));
						iTween.MoveTo(ArrowEast, iTween.Hash("position", east, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutCubic));
						iTween.MoveTo(ArrowSouth, iTween.Hash("position", south, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutCubic));
						iTween.MoveTo(ArrowWest, iTween.Hash("position", west, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutCubic));

						iTween.ScaleTo(ArrowNorth, iTween.Hash("scale", Vector3.one, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutExpo));
						iTween.ScaleTo(ArrowEast, iTween.Hash("scale", Vector3.one, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutExpo));
						iTween.ScaleTo(ArrowSouth, iTween.Hash("scale", Vector3.one, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutExpo));
						iTween.ScaleTo(ArrowWest, iTween.Hash("scale", Vector3.one, "time", arrowAnimTime, "easetype", iTween.EaseType.easeOutExpo));
				}
}
