/*
 * Plain classes that Yuzu maps to and from the JSON of the entity storage calls, each field bound
 * to its JSON key by YuzuMember. A read reply nests ReadEntityData, which adds the entity type and
 * a loosely typed data payload to the fields of a created entity.
 */
using System;
using Lime;
using Yuzu;

namespace BrainCloud.ApiModels
{
	// Wraps data in json object
	public class DataWrapper
	{
		[YuzuMember("data")]
		public string Data;
	}

	// Entity ACL
	public class Acl
	{
		[YuzuMember("other")]
		public int Other;
	}

	// Data storage entity
	public class CreateEntityData
	{
		[YuzuMember("entityId")]
		public string EntityId;
		[YuzuMember("version")]
		public long Version;
		[YuzuMember("acl")]
		public Acl Acl;
		[YuzuMember("ownerId")]
		public string OwnerId;
		[YuzuMember("expiresAt")]
		public long ExpiresAt;
		/// <summary>
		/// Nullable, so an absent timeToLive stays distinct from zero.
		/// </summary>
		[YuzuMember("timeToLive")]
		public long? TimeToLive;
		[YuzuMember("createdAt")]
		public long CreatedAt;
		[YuzuMember("updatedAt")]
		public long UpdatedAt;
	}

	// Contains reply to createEntity() API call
	public class CreateEntityResponse
	{
		[YuzuMember("status")]
		public int Status;
		[YuzuMember("data")]
		public CreateEntityData Data;
	}

	// Data storage entity to be read
	public class ReadEntityData : CreateEntityData
	{
		[YuzuMember("entityType")]
		public string EntityType;
		[YuzuMember("data")]
		public object Data;
	}

	/// <summary>
	/// Reply to a read call; its data carries the full read entity.
	/// </summary>
	public class ReadEntityResponse
	{
		[YuzuMember("data")]
		public ReadEntityData Data;
		[YuzuMember("status")]
		public int Status;
	}
}
