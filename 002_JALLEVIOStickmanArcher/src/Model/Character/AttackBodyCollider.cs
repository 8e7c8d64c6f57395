/*
 * Marks a character hit area. At Start it finds the owning Character if none is set, makes the
 * collider solid, and tags the object by body type. Enabling or disabling this component switches
 * the collider along with it.
 */
namespace JALLEVIO.StickmanArcher.Model.Character
{
	using System;
	using Sirenix.OdinInspector;
	using UnityEngine;

	/// <summary>
	/// Some attack body use non active.enable collider
	/// </summary>
	public class AttackBodyCollider : MonoBehaviour
	{
		[SerializeField][Required] private Collider2D collider;
		[SerializeField][Required] private Character character;
		[SerializeField] private TypeBody type;

		public Collider2D Collider { get => this.collider; }
		public Character Character { get => this.character; }
		public TypeBody Type { get => this.type; }

		private void Start ()
		{
			if (this.character == null)
				this.character = this.GetComponentInParent<Character>();

			this.collider.isTrigger = false;

			switch (this.type)
			{
				case TypeBody.Head:
					this.gameObject.tag = "Character_head";
					break;
				case TypeBody.Body:
					this.gameObject.tag = "Character_body";
					break;
				case TypeBody.Different:
					this.gameObject.tag = "Character_different";
					break;
				default:
					// TypeBody.None has no tag and lands here, so Start fails.
					throw new NotSupportedException("not support type: " + this.type);
			}
		}

		public void OnDisable ()
		{
			// Only the collider is toggled, so a body part can stop colliding while its GameObject
			// stays active.
			this.collider.enabled = false;
		}

		public void OnEnable ()
		{
			this.collider.enabled = true;
		}

		public enum TypeBody
		{
			Head,
			Body,
			Different,
			None
		}
	}
}
