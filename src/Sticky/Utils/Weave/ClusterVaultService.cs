/*
 * Keeps a local cached copy of a vault on the Weave backend (enabled flag, amount stored, amount
 * last won, last claim time) and syncs it through three requests: read, add and claim. Each public
 * call wraps its request in a retry layer. On a first failure the layer asks
 * WeaveRequestErrorResolver to resolve the error and repeats the request once if that succeeds.
 * Add and claim replies and reads that return data go through SetAndSaveContents, which updates
 * the fields and writes them to the vault DataPacket. VaultContentsRetrievedEvent then reports the
 * new state. The constructor loads the cached values from that packet, so the properties hold the
 * last saved state before any request runs.
 */
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

using System.Collections.Generic;

namespace Sticky.Utils.Weave
{
	public class ClusterVaultService : IService
	{
		/// <summary>
		/// Every handler receives the vault state after the call. On failure this is the service's
		/// current cache, which a NOT_FOUND reply on add or claim first resets to disabled with
		/// zero amounts.
		/// </summary>
		public delegate void AddToVaultHandler(bool success, RequestError error, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed);
		public delegate void ClaimVaultHandler(bool success, RequestError error, bool vaultEnabled, int amountInVault, int amountWon, System.DateTime? lastClaimed);
		public delegate void VaultContentsRetrievedHandler(bool hasRetrievedContents, RequestError error, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed);
		/// <summary>
		/// Adds hasRetrievedContents to the public read handler's arguments, so
		/// FinishRetrieveVaultContents can decide whether to store the values it is given.
		/// </summary>
		private delegate void RetrieveVaultContentsDelegate(bool success, RequestError error, bool hasRetrievedContents, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed);
		
		/// <summary>
		/// Raised after every finished read, and after each add or claim that succeeds or gets
		/// NOT_FOUND. Plain request errors on add or claim do not raise it.
		/// </summary>
		public VaultContentsRetrievedHandler VaultContentsRetrievedEvent;

		/// <summary>
		/// Set by every SetAndSaveContents call, including the NOT_FOUND reset. Load does not
		/// restore it, so it starts false each time the service is built.
		/// </summary>
		public bool HasRetrievedVaultContentsThisSession	{ get { return hasRetrievedVaultContentsThisSession; } }
		public bool IsRetrievingVaultContents				{ get { return isRetrievingVaultContents; } }
		public bool VaultEnabled							{ get { return vaultEnabled; } }
		public int AmountInVault							{ get { return amountInVault; } }
		public int AmountWon								{ get { return amountWon; } }
		public System.DateTime? LastClaimed					{ get { return lastClaimed; } }
		
		/// <summary>
		/// Load runs after vaultData is assigned because it reads the cached fields from that
		/// packet.
		/// </summary>
		public ClusterVaultService(LocalDataManager localDataManager, DataPacket vaultData, WeaveRequestService weaveRequestService, WeaveRequestErrorResolver weaveRequestErrorResolver)
		{
			this.weaveRequestService = weaveRequestService;
			this.localDataManager = localDataManager;
			this.vaultData = vaultData;
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;

			Load();
		}

		/// <summary>
		/// A call made while a read is in flight sends no second request. Its callback joins
		/// retrieveCallbacks, and FinishRetrieveVaultContents invokes all of them once. A null
		/// callback still triggers a read, whose result then reaches only
		/// VaultContentsRetrievedEvent.
		/// </summary>
		public void RetrieveVaultContents(VaultContentsRetrievedHandler callback)
		{
			if (callback != null)
			{
				retrieveCallbacks.Add(callback);
			}

			if (isRetrievingVaultContents)
			{
				return;
			}
		
			PerformRetrieveVaultContents(false);
		}

		public void AddValue(int amount, AddToVaultHandler callback)
		{
			// Replacing a null callback with an empty one lets every later path call it without
			// checks.
			if (callback == null)
			{
				callback = delegate(bool success, RequestError error, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed) { };
			}

			// Zero or negative amounts, such as -5, are rejected here with INVALID_INPUT and the
			// unchanged cache, and no request is sent.
			if (amount <= 0)
			{
				callback(false, new RequestError("INVALID_INPUT", string.Empty, string.Empty, null, null), this.vaultEnabled, this.amountInVault, this.lastClaimed);

				return;
			}

			PerformAddToVaultContents(amount, callback, false);
		}

		public void ClaimVault(ClaimVaultHandler callback)
		{
			if (callback == null)
			{
				callback = delegate(bool success, RequestError error, bool vaultEnabled, int amountInVault, int amountWon, System.DateTime? lastClaimed) { };
			}

			PerformClaimVault(callback, false);
		}

		/// <summary>
		/// The in-flight flag is set before the request so that RetrieveVaultContents calls made
		/// meanwhile only queue their callbacks. If the resolver succeeds, the read runs again with
		/// isRetry true. That attempt's result, failed or not, goes straight to
		/// FinishRetrieveVaultContents, so there is at most one retry.
		/// </summary>
		private void PerformRetrieveVaultContents(bool isRetry)
		{
			isRetrievingVaultContents = true;

			RetrieveVaultContentsDelegate newCallback = delegate(bool success, RequestError error, bool hasRetrievedContents, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed)
			{
				if (success || isRetry)
				{
					FinishRetrieveVaultContents(success, error, hasRetrievedContents, vaultEnabled, amountInVault, lastClaimed);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PerformRetrieveVaultContents(true);
							}
							else
							{
								FinishRetrieveVaultContents(success, error, hasRetrievedContents, vaultEnabled, amountInVault, lastClaimed);
							}
						});
				}
			};

			PerformRetrieveVaultContentsRequest(newCallback);
		}

		/// <summary>
		/// Uses the same one-retry scheme as the read, but the result goes directly to the caller's
		/// callback. The captured amount makes the retry send the same value.
		/// </summary>
		private void PerformAddToVaultContents(int amount, AddToVaultHandler callback, bool isRetry)
		{
			AddToVaultHandler newCallback = delegate(bool success, RequestError error, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed)
			{
				if (success || isRetry)
				{
					callback(success, error, vaultEnabled, amountInVault, lastClaimed);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PerformAddToVaultContents(amount, callback, true);
							}
							else
							{
								callback(success, error, vaultEnabled, amountInVault, lastClaimed);
							}
						});
				}
			};

			PerformAddToVaultContentsRequest(amount, newCallback);
		}

		private void PerformClaimVault(ClaimVaultHandler callback, bool isRetry)
		{
			ClaimVaultHandler newCallback = delegate(bool success, RequestError error, bool vaultEnabled, int amountInVault, int amountWon, System.DateTime? lastClaimed)
			{
				if (success || isRetry)
				{
					callback(success, error, vaultEnabled, amountInVault, amountWon, lastClaimed);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PerformClaimVault(callback, true);
							}
							else
							{
								callback(success, error, vaultEnabled, amountInVault, amountWon, lastClaimed);
							}
						});
				}
			};

			PerformClaimVaultRequest(newCallback);
		}

		private void PerformClaimVaultRequest(ClaimVaultHandler callback)
		{
			weaveRequestService.PerformRequest("vault/claim", true, delegate(WeaveRequestResult result)
				{
					ProcessClaimVaultRequestResult(result, callback);
				}, null, true);
		}

		private void ProcessClaimVaultRequestResult(WeaveRequestResult result, ClaimVaultHandler callback)
		{
			// NOT_FOUND resets the cache to disabled, zero amounts and no claim time, and saves
			// it. The caller gets INVALID_CONFIGURATION and listeners see the reset state. Because
			// success is false, the retry layer still hands this error to the resolver.
			if (result.Error != null && result.Error.ErrorType == "NOT_FOUND")
			{
				SetAndSaveContents(false, 0, 0, null);
				
				RequestError error = new RequestError("INVALID_CONFIGURATION", result);
				
				callback(false, error, vaultEnabled, amountInVault, amountWon, lastClaimed);
				DispatchVaultContentsRetrievedEvent(true, error, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			// Any other error leaves the cache untouched.
			if (result.Error != null)
			{
				callback(false, result.Error, vaultEnabled, amountInVault, amountWon, lastClaimed);
				
				return;
			}
			
			DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			
			// A reply without a top-level data key is INVALID_DATA. If data itself comes back
			// null, the defaults below stand.
			if (!responseJSON.ContainsKey("data"))
			{
				Logger.LogError("[Data]", this, "Claiming vault on Weave failed, invalid response data.");
				callback(false, new RequestError("INVALID_DATA", result), vaultEnabled, amountInVault, amountWon, lastClaimed);
				
				return;
			}
			
			DataContainer data = responseJSON.GetDataContainer("data");
			// Any well-formed reply marks the vault enabled. Missing numbers fall back to zero. A
			// last_claim that DateTime.TryParse cannot read, including an empty or absent one,
			// leaves the claim time null.
			bool willBeEnabled = true;
			int claimed = 0;
			int newAmountInVault = 0;
			System.DateTime? dateTime = null;
			System.DateTime? newLastClaimed = dateTime;
			
			if (data != null)
			{
				string lastClaimString = data.GetString("last_claim", string.Empty);
				System.DateTime lastClaimDateTime;
				bool validateTime = System.DateTime.TryParse(lastClaimString, out lastClaimDateTime);
				
				if (validateTime)
				{
					newLastClaimed = lastClaimDateTime;
				}
				
				newAmountInVault = data.GetInt("value", 0);
				claimed = data.GetInt("claimed", 0);
			}
			
			// The cache is saved before the event fires, so the event's arguments, read from the
			// fields, already hold the new values. amountWon takes the claimed figure.
			SetAndSaveContents(willBeEnabled, newAmountInVault, claimed, newLastClaimed);
			DispatchVaultContentsRetrievedEvent(true, null, vaultEnabled, amountInVault, lastClaimed);
			
			if (callback != null)
			{
				callback(true, null, willBeEnabled, newAmountInVault, claimed, newLastClaimed);
			}
		}

		private void PerformAddToVaultContentsRequest(int amount, AddToVaultHandler callback)
		{
			LoggedWWWForm form = new LoggedWWWForm();
			form.AddField("value", amount);

			weaveRequestService.PerformRequest("vault", false, delegate(WeaveRequestResult result)
				{
					ProcessAddToVaultContentsRequestResult(result, amount, callback);
				}, form, true);
		}

		private void ProcessAddToVaultContentsRequestResult(WeaveRequestResult result, int amount, AddToVaultHandler callback)
		{
			// Handled like a claim NOT_FOUND: reset, save, INVALID_CONFIGURATION, then the event.
			if (result.Error != null && result.Error.ErrorType == "NOT_FOUND")
			{
				SetAndSaveContents(false, 0, 0, null);
				
				RequestError error = new RequestError("INVALID_CONFIGURATION", result);
				
				callback(false, error, vaultEnabled, amountInVault, lastClaimed);
				DispatchVaultContentsRetrievedEvent(true, error, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			if (result.Error != null)
			{
				callback(false, result.Error, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			
			if (!responseJSON.ContainsKey("data"))
			{
				Logger.LogError("[Data]", this, "Adding " + amount + " to vault on Weave failed, invalid response data.");
				callback(false, new RequestError("INVALID_DATA", result), vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			// Parsed like the claim reply: the new total from value, amountWon from claimed, and
			// the claim time only if it parses.
			DataContainer data = responseJSON.GetDataContainer("data");
			bool willBeEnabled = true;
			int newAmountInVault = 0;
			int claimed = 0;
			System.DateTime? dateTime = null;
			System.DateTime? newLastClaimed = dateTime;
			
			if (data != null)
			{
				string lastClaimString = data.GetString("last_claim", string.Empty);
				System.DateTime lastClaimDateTime;
				bool validateTime = System.DateTime.TryParse(lastClaimString, out lastClaimDateTime);
				
				if (validateTime)
				{
					newLastClaimed = lastClaimDateTime;
				}
				
				newAmountInVault = data.GetInt("value", 0);
				claimed = data.GetInt("claimed", 0);
			}
			
			
			SetAndSaveContents(willBeEnabled, newAmountInVault, claimed, newLastClaimed);
			DispatchVaultContentsRetrievedEvent(true, null, vaultEnabled, amountInVault, lastClaimed);
			
			callback(true, null, willBeEnabled, newAmountInVault, newLastClaimed);
		}

		private void PerformRetrieveVaultContentsRequest(RetrieveVaultContentsDelegate callback)
		{
			weaveRequestService.PerformRequest("vault", false, delegate(WeaveRequestResult result)
				{
					ProcessRetrieveVaultContentsRequestResult(result, callback);
				}, null, true);
		}

		/// <summary>
		/// Unlike add and claim, a NOT_FOUND on read does not reset the cache. It reports
		/// hasRetrievedContents false, so FinishRetrieveVaultContents leaves the stored values
		/// alone.
		/// </summary>
		private void ProcessRetrieveVaultContentsRequestResult(WeaveRequestResult result, RetrieveVaultContentsDelegate callback)
		{
			if (result.Error != null && result.Error.ErrorType == "NOT_FOUND")
			{
				callback(false, new RequestError("INVALID_CONFIGURATION", result), false, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}

			if (result.Error != null)
			{
				callback(false, result.Error, false, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			
			if (!responseJSON.ContainsKey("data"))
			{
				Logger.LogError("[Data]", this, "Retrieving vault contents from Weave failed, invalid response data.");
				callback(false, new RequestError("INVALID_DATA", result), false, vaultEnabled, amountInVault, lastClaimed);
				
				return;
			}
			
			// The read reply is not searched for claimed, so amountWon is not part of its result.
			DataContainer data = responseJSON.GetDataContainer("data");
			bool willBeEnabled = true;
			int newAmountInVault = 0;
			System.DateTime? newLastClaimed = null;
			
			if (data != null)
			{
				string lastClaimString = data.GetString("last_claim", string.Empty);
				System.DateTime lastClaimDateTime;
				bool validateTime = System.DateTime.TryParse(lastClaimString, out lastClaimDateTime);
				
				if (validateTime)
				{
					newLastClaimed = lastClaimDateTime;
				}
				
				newAmountInVault = data.GetInt("value", 0);
			}
			
			callback(true, null, true, willBeEnabled, newAmountInVault, newLastClaimed);
		}

		/// <summary>
		/// The flag is cleared first, so a callback that starts a new read gets a fresh request.
		/// Values are saved only when hasRetrievedContents is true, and the current amountWon is
		/// reused.
		/// </summary>
		private void FinishRetrieveVaultContents(bool success, RequestError error, bool hasRetrievedContents, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed)
		{
			isRetrievingVaultContents = false;
			
			if (hasRetrievedContents)
			{
				SetAndSaveContents(vaultEnabled, amountInVault, amountWon, lastClaimed);
			}
			
			// Callbacks run from a copy of the list, and the list is emptied first. A callback
			// that calls RetrieveVaultContents therefore adds to the new list, not to the one
			// being iterated, and the Clear does not wipe it.
			List<VaultContentsRetrievedHandler> callbacksCopy = new List<VaultContentsRetrievedHandler>(retrieveCallbacks);
			
			retrieveCallbacks.Clear();
			
			foreach (VaultContentsRetrievedHandler callback in callbacksCopy)
			{
				if (callback != null)
				{
					callback(success, error, vaultEnabled, amountInVault, lastClaimed);
				}
			}
			
			DispatchVaultContentsRetrievedEvent(hasRetrievedContents, error, vaultEnabled, amountInVault, lastClaimed);
		}

		/// <summary>
		/// Saves on every call, including the NOT_FOUND reset.
		/// </summary>
		private void SetAndSaveContents(bool vaultEnabled, int amountInVault, int amountWon, System.DateTime? lastClaimed)
		{
			this.hasRetrievedVaultContentsThisSession = true;
			this.vaultEnabled = vaultEnabled;
			this.amountInVault = amountInVault;
			this.lastClaimed = lastClaimed;
			this.amountWon = amountWon;
			
			Save();
		}
		
		private void DispatchVaultContentsRetrievedEvent(bool hasRetrievedContents, RequestError error, bool vaultEnabled, int amountInVault, System.DateTime? lastClaimed)
		{
			if (VaultContentsRetrievedEvent != null)
			{
				VaultContentsRetrievedEvent(hasRetrievedContents, error, vaultEnabled, amountInVault, lastClaimed);
			}
		}

		/// <summary>
		/// amountWon is stored under claimed. A null claim time removes its key so that Load leaves
		/// lastClaimed null.
		/// </summary>
		private void Save()
		{
			vaultData.Set("vaultEnabled", vaultEnabled);
			vaultData.Set("amountInVault", amountInVault);
			vaultData.Set("claimed", amountWon);
			
			if (lastClaimed != null)
			{
				vaultData.Set("lastClaimed", lastClaimed.Value.DateTimeToUnixTimeStamp());
			}
			else
			{
				vaultData.RemoveKey("lastClaimed");
			}
			
			localDataManager.Save(vaultData);
		}

		private void Load()
		{
			vaultEnabled = vaultData.GetBool("vaultEnabled", false);
			amountInVault = vaultData.GetInt("amountInVault", 0);
			amountWon = vaultData.GetInt("claimed", 0);
			
			if (vaultData.ContainsKey("lastClaimed"))
			{
				lastClaimed = vaultData.GetDouble("lastClaimed", -1).UnixTimeStampToDateTime();
			}
		}

		private bool hasRetrievedVaultContentsThisSession = false;
		private bool isRetrievingVaultContents = false;
		
		private bool vaultEnabled = false;
		private int amountInVault = 0;
		private int amountWon = 0;
		public System.DateTime? lastClaimed = null;
		
		/// <summary>
		/// Callbacks waiting for the in-flight read; FinishRetrieveVaultContents drains and clears
		/// it.
		/// </summary>
		private List<VaultContentsRetrievedHandler> retrieveCallbacks = new List<VaultContentsRetrievedHandler>();

		private LocalDataManager localDataManager;
		private DataPacket vaultData;
		
		private WeaveRequestService weaveRequestService;
		private WeaveRequestErrorResolver weaveRequestErrorResolver;
	}
}
