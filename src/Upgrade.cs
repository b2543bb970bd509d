using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

	 /// <summary>
	 /// Data only: multipliers applied to the car's engine values and captions per language.
	 /// Upgrades sharing a kind replace each other.
	 /// </summary>
	 public class Upgrade : MonoBehaviour {

		public string kind;
		public string cap_rus;
		public string cap_eng;

		public float k_powa;
		public float k_powa_rmp;
		
		public float k_max_rmp;
		
		public float k_moment;
		public float k_moment_rmp;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
