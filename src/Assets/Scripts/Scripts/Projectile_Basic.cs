using UnityEngine;

public class Projectile_Basic : MonoBehaviour
{
	// VARIABLES
	public bool PlayerProjectile;
	public GameObject Target;
	public float Damage;
	public float Speed;

	// METHODS
	void Start()
	{
		if (Target)
		{
			transform.LookAt(Target.transform.position);
		}
	}

	void Update()
	{
		// Moves forward
		transform.Translate(Vector3.forward * Time.deltaTime * Speed);
	}

	void OnTriggerEnter(Collider col)
	{
		string Tag = "Enemy_Unit";
		if (!PlayerProjectile)
		{
			Tag = "Player_Unit";
		}
		// If hits the other player
		if (col.tag == Tag)
		{
			// Damages the hitted player
			col.GetComponent<Unit>().CurrentHP -= Damage;

			// Plays the animation
			col.GetComponent<Unit>().inDamagedAnimation = true;
			col.GetComponent<Unit>().beenHitOnce = true;
			col.transform.localScale = col.GetComponent<Unit>().initialScale;

			Destroy(gameObject);
		}
	}
}
