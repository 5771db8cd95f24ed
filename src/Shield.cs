/*
 * Works out how much cover a unit has from an attacker by casting short rays from its position.
 * GetInfo probes the four world axes at two heights and records, for each side blocked by an
 * object tagged Props or DestroyableObject, a full or half cover value in a ShieldInfo. GetEvasion
 * builds that ShieldInfo for the defender and returns the value of the first covered side that
 * faces the attacker within 44 degrees, or 0. The ShieldInfo helpers answer whether any side has
 * low or high cover.
 */
using UnityEngine;

public class Shield {
		/// <summary>
		/// Cover values stored in percent: full for cover found by the higher ray, half for cover
		/// found only by the lower ray. ShieldInfo matches against these exact fields, so changing
		/// them after GetInfo has run makes its checks miss.
		/// </summary>
		public static float half_shield_def = 0.2f;
		public static float full_shield_def = 1f;
		/// <summary>
		/// One hit buffer shared by every call; each Raycast overwrites it, and it is read only
		/// right after its own cast.
		/// </summary>
		static RaycastHit hit;
    /// <summary>
    /// Sides are tried in arrSide order (right, left, forward, back), and the first covered side
    /// whose axis is under 44 degrees from the defender-to-attacker direction gives the result;
    /// with no such side it is 0. Example: an attacker 3 units along +x, with high cover on the
    /// right, gives angle 0 and returns 1. An attacker exactly on the diagonal between right and
    /// forward is 45 degrees from both and gets 0.
    /// </summary>
    public static float GetEvasion(Transform deffensivePosition, Transform offensivePosition, bool debug = false)
    {
        float modifier = 0;

        ShieldInfo shieldInfo = Shield.GetInfo(deffensivePosition.transform);

        float angle = 44f;
        // This is a 3D direction, so a height difference between the two units also widens the
        // angle to each horizontal axis.
        Vector3 offsetToZ = (offensivePosition.position - deffensivePosition.transform.position).normalized;

        if (debug)
        {
            Log.Write("============================SHIELD START==========================");
            shieldInfo.DebugLog();
        }

        for (int i = 0; i < shieldInfo.arrSide.Length; i++)
        {
            // An open side is skipped before the angle test, so it can never supply a value.
            if (!shieldInfo.arrSide[i].defenseSide)
            {
                continue;
            }
            if (debug)
                Log.Write("Index " + i + " angle: " + Mathf.Abs(Vector3.Angle(offsetToZ, shieldInfo.arrSide[i].direction)));
            if (shieldInfo.arrSide[i].defenseSide && (Mathf.Abs(Vector3.Angle(offsetToZ, shieldInfo.arrSide[i].direction)) < angle))
            {
                if (debug)
                    Log.Write("Index: " + i + "     " + Mathf.Abs(Vector3.Angle(offsetToZ, shieldInfo.arrSide[i].direction)));
                modifier = shieldInfo.arrSide[i].percent;
                if (debug)
                    Log.Write("Shield modifier: " + shieldInfo.arrSide[i].percent);

                // Keeps the first match, so when two covered sides both lie within 44 degrees, the
                // earlier one in arrSide order decides.
                break;

            }
        }
        if (debug)
            Log.Write("============================SHIELD END==========================");

        return modifier;
    }

		/// <summary>
		/// Each axis gets a ray of length 1 from 1.5 units above the position. Only when that ray
		/// hits nothing at all is a second ray cast from 0.5 units up. A tagged high hit gives full
		/// cover, and a tagged low hit gives half. A high ray that hits an untagged object leaves
		/// the side uncovered without trying the low ray.
		/// </summary>
		public static ShieldInfo GetInfo(Transform targetTransform) {
				ShieldInfo shieldInfo = new ShieldInfo();
				shieldInfo.targetPosition = targetTransform.position;
				// Fixed slots: 0 right, 1 left, 2 forward, 3 back; slots for uncovered sides keep
				// their default value.
				shieldInfo.arrSide = new ShieldSide[4];

				// Rays follow world axes, not the transform's facing, so cover sides do not turn
				// with the unit.
				if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 1.5f, 0f), Vector3.right, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.right.defenseSide = true;
								shieldInfo.right.percent = Shield.full_shield_def;
								shieldInfo.right.direction = Vector3.right;
								shieldInfo.arrSide [0] = shieldInfo.right;
                shieldInfo.right.hitPosition = hit.point; 
						}
				} else if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 0.5f, 0f), Vector3.right, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.right.defenseSide = true;
								shieldInfo.right.percent = Shield.half_shield_def;
								shieldInfo.right.direction = Vector3.right;
								shieldInfo.arrSide [0] = shieldInfo.right;
                shieldInfo.right.hitPosition = hit.point; 
						}
				}	
				
				if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 1.5f, 0f), Vector3.left, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.left.defenseSide = true;
								shieldInfo.left.percent = Shield.full_shield_def;
								shieldInfo.left.direction = Vector3.left;
								shieldInfo.arrSide [1] = shieldInfo.left;
                shieldInfo.left.hitPosition = hit.point; 
						}
				} else if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 0.5f, 0f), Vector3.left, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.left.defenseSide = true;
								shieldInfo.left.percent = Shield.half_shield_def;
								shieldInfo.left.direction = Vector3.left;
								shieldInfo.arrSide [1] = shieldInfo.left;
                shieldInfo.left.hitPosition = hit.point;
						}
				}

				if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 1.5f, 0f), Vector3.forward, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.forward.defenseSide = true;
								shieldInfo.forward.percent = Shield.full_shield_def;
								shieldInfo.forward.direction = Vector3.forward;
								shieldInfo.arrSide [2] = shieldInfo.forward;
                shieldInfo.forward.hitPosition = hit.point; 
						}
				} else if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 0.5f, 0f), Vector3.forward, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.forward.defenseSide = true;
								shieldInfo.forward.percent = Shield.half_shield_def;
								shieldInfo.forward.direction = Vector3.forward;
								shieldInfo.arrSide [2] = shieldInfo.forward;
                shieldInfo.forward.hitPosition = hit.point;
						}
				}
				
				if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 1.5f,0f), Vector3.back, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.back.defenseSide = true;
								shieldInfo.back.percent = Shield.full_shield_def;
								shieldInfo.back.direction = Vector3.back;
								shieldInfo.arrSide [3] = shieldInfo.back;
                shieldInfo.back.hitPosition = hit.point; 
						}
				} else if (Physics.Raycast (targetTransform.position + new Vector3 (0f, 0.5f, 0f), Vector3.back, out hit, 1f)) {
						if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") {
								shieldInfo.defense = true;
								shieldInfo.back.defenseSide = true;
								shieldInfo.back.percent = Shield.half_shield_def;
								shieldInfo.back.direction = Vector3.back;
								shieldInfo.arrSide [3] = shieldInfo.back;
                shieldInfo.back.hitPosition = hit.point;
						}
				}

				return shieldInfo;
		}
}

/// <summary>
/// Cover result for one position: four named sides, the same sides in an array for looping, a flag
/// set when any side has cover, and the probed position. The looping helpers expect arrSide to be
/// allocated, as GetInfo does.
/// </summary>
public struct ShieldInfo {
		public bool defense;
		public ShieldSide left;
		public ShieldSide right;
		public ShieldSide forward;
		public ShieldSide back;

		public ShieldSide[] arrSide;
		public Vector3 targetPosition;


		/// <summary>
		/// True if any side has low cover, even when another side has high cover. Exact float
		/// equality works because GetInfo copies half_shield_def itself.
		/// </summary>
		public bool SitShield() {
				for (int i = 0; i < arrSide.Length; i++) {
						if (arrSide[i].percent == Shield.half_shield_def) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Also returns the first low-cover side, checked in the order forward, back, right, left
		/// (not arrSide order). When nothing matches, side is a fresh ShieldSide.
		/// </summary>
		public bool SitShield(out ShieldSide side) {
				side = new ShieldSide ();
				if (forward.percent == Shield.half_shield_def) {
						side = forward;
						return true;
				}
				if (back.percent == Shield.half_shield_def) {
						side = back;
						return true;
				}
				if (right.percent == Shield.half_shield_def) {
						side = right;
						return true;
				}
				if (left.percent == Shield.half_shield_def) {
						side = left;
						return true;
				}
				return false;
		}
		
		public bool StandingShield() {
				for (int i = 0; i < arrSide.Length; i++) {
						if (arrSide[i].percent == Shield.full_shield_def) {
								return true;
						}
				}
				return false;
		}
		
		/// <summary>
		/// Same search order as the low-cover overload, but matching full_shield_def.
		/// </summary>
		public bool StandingShield(out ShieldSide side) {
				side = new ShieldSide ();
				if (forward.percent == Shield.full_shield_def) {
						side = forward;
						return true;
				}
				if (back.percent == Shield.full_shield_def) {
						side = back;
						return true;
				}
				if (right.percent == Shield.full_shield_def) {
						side = right;
						return true;
				}
				if (left.percent == Shield.full_shield_def) {
						side = left;
						return true;
				}
				return false;
		}

		/// <summary>
		/// Writes the cover flag of each side, and the value and axis only for covered sides.
		/// </summary>
		public void DebugLog() {
				Log.Write ("=== Left ===");
				Log.Write ("defenseSide: " + left.defenseSide);
				if (left.defenseSide) {
						Log.Write ("percent: " + left.percent);
						Log.Write ("direction: " + left.direction);
				}

				Log.Write ("=== Right ===");
				Log.Write ("defenseSide: " + right.defenseSide);
				if (right.defenseSide) {
						Log.Write ("percent: " + right.percent);
						Log.Write ("direction: " + right.direction);
				}
				Log.Write ("=== Forward ===");
				Log.Write ("defenseSide: " + forward.defenseSide);
				if (forward.defenseSide) {
						Log.Write ("percent: " + forward.percent);
						Log.Write ("direction: " + forward.direction);
				}
				Log.Write ("=== Back ===");
				Log.Write ("defenseSide: " + back.defenseSide);
				if (back.defenseSide) {
						Log.Write ("percent: " + back.percent);
						Log.Write ("direction: " + back.direction);
				}
		}
}
