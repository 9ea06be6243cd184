/*
 * Groups the renderers and selectable materials of one accessory on a body part, and swaps which
 * material is shown. Each material choice is a GeoMaterial kept in _materials, and a selection
 * index picks one. The Select methods copy the chosen material onto every geometry renderer, then
 * push its child material's shader settings onto the player name, team name and number label
 * renderers. Label visibility follows both the enable flag and the per-label show flags. Lock
 * state and price are read from the selected GeoMaterial.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple class for storing the data needed for an accessory.
/// </summary>
public class AccessoryData {

	/// <summary>
	/// One entry per selectable material; the selection index points into this list.
	/// </summary>
	List<GeoMaterial> _materials;
	List<SkinnedMeshRenderer> _geoList;
	List<SkinnedMeshRenderer> _playerNameLabelList;
	List<SkinnedMeshRenderer> _teamNameLabelList;
	List<SkinnedMeshRenderer> _numberLabelList;
	
	string _accessoryGroup = string.Empty;
	string _bodyPart = string.Empty;
	string[] _overrideCategories = { string.Empty };
	AccessoryCustomizer.SIDE _side;
	/// <summary>
	/// Index into _materials; the read-only properties return defaults when it falls outside 0 to
	/// Count-1.
	/// </summary>
	int _selectedMatIndex = 0;
	bool _showPlayerName = true;
	bool _showNumber = true;
	bool _showTeamName = true;
	/// <summary>
	/// Stays -1 until UpdateSavedMaterialIndex runs, which SelectLastValidMaterial treats as
	/// nothing saved.
	/// </summary>
	int _savedMatIndex = -1;
	
	public AccessoryData( string accessGroup, string part )
	{
		_accessoryGroup = accessGroup;
		_bodyPart = part;
		
		_materials = new List<GeoMaterial>();
		_geoList = new List<SkinnedMeshRenderer>();
		_playerNameLabelList = new List<SkinnedMeshRenderer>();
		_teamNameLabelList = new List<SkinnedMeshRenderer>();
		_numberLabelList = new List<SkinnedMeshRenderer>();
	}
	
	public bool enable
	{
		get {
			// Reports only the first geometry renderer and assumes all geometry shares one state;
			// returns false when there is no geometry.
			return _geoList.Count > 0 ? _geoList[ 0 ].enabled : false;
		}
		set {
			for ( int i = 0; i < _geoList.Count; ++i ) {
				_geoList[ i ].enabled = value;
			}
			
			// Labels show only when the accessory is enabled and their own show flag is set, so
			// disabling always hides them.
			for ( int i = 0; i < _playerNameLabelList.Count; ++i ) {
				_playerNameLabelList[ i ].enabled = value && _showPlayerName;
			}
			
			for ( int i = 0; i < _teamNameLabelList.Count; ++i ) {
				_teamNameLabelList[ i ].enabled = value && _showTeamName;
			}
			
			for ( int i = 0; i < _numberLabelList.Count; ++i ) {
				_numberLabelList[ i ].enabled = value && _showNumber;
			}
		}
	}	
	
	public bool enableSkinCloth
	{
		set {
			for ( int i = 0; i < _geoList.Count; ++i ) {
				// Only renderers carrying a SkinnedCloth component are touched; others are
				// skipped.
				SkinnedCloth clothCopied = _geoList[ i ].GetComponent<SkinnedCloth>();
				if ( clothCopied != null ) {
					clothCopied.enabled = value;
				}
			}
		}
	}
	
	public bool isLocked
	{
		get {
			if ( _materials != null &&
				_selectedMatIndex >= 0 &&
				_selectedMatIndex < _materials.Count ) {
				return _materials[ _selectedMatIndex ].isLocked;
			}
			return false;
		}
		// Locks or unlocks every material whose id matches the selected one, and does nothing
		// while the list is empty.
		set {
			if ( _materials != null && _materials.Count > 0 ) {
				if ( value ) {
					LockAccessoryByID( selectedID );
				} else {
					UnlockAccessoryByID( selectedID );
				}
			}
		}
	}
	
	public int price
	{
		get {
			if ( _selectedMatIndex >= 0 && _selectedMatIndex < _materials.Count ) {
				return _materials[ _selectedMatIndex ].price;
			}
			return 0;
		}
	}
	
	public string accessoryGroup
	{
		get {
			return _accessoryGroup;
		}
		set {
			_accessoryGroup = value;
		}
	}
	
	public string bodyPart
	{
		get {
			return _bodyPart;
		}
		set {
			_bodyPart = value;
		}
	}
	
	public string[] overrideCategories
	{
		get {
			return _overrideCategories;
		}
		set{
			_overrideCategories = value;
		}
	}

	public AccessoryCustomizer.SIDE side
	{
		get {
			return _side;
		}
		set {
			_side = value;
		}
	}
	
	public string selectedID
	{
		get {
			if ( _selectedMatIndex >= 0 && _selectedMatIndex < _materials.Count ) {
				return _materials[ _selectedMatIndex ].id;
			}
			return string.Empty;
		}
	}
	
	public string selectedName
	{
		get {
			if ( _selectedMatIndex >= 0 && _selectedMatIndex < _materials.Count ) {
				return _materials[ _selectedMatIndex ].name;
			}
			return string.Empty;
		}
	}
	
	public override string ToString ()
	{
		if ( _selectedMatIndex >= 0 && _selectedMatIndex < _materials.Count ) {
			GeoMaterial geoMat = _materials[ _selectedMatIndex ];
			// Within range the GeoMaterial is read directly; the else branch falls back to the
			// properties, which yield false and an empty id.
			return "Locked: " + geoMat.isLocked + " id: " + geoMat.id + " side: " + side;
		} else {
			return "Locked: " + isLocked + " id: " + selectedID + " side: " + side;
		}
	}
	
	/// <summary>
	/// Matches by id across all materials, so duplicate ids change together; entries already
	/// unlocked are left alone.
	/// </summary>
	public void UnlockAccessoryByID( string id )
	{
		for ( int i = 0, iend = _materials.Count; i < iend; ++i ) {
			GeoMaterial geoMat = _materials[ i ];
			if ( geoMat != null && geoMat.id.Equals( id ) && geoMat.isLocked ) {
				geoMat.isLocked = false;
			}
		}
	}
	
	public void LockAccessoryByID( string id )
	{
		for ( int i = 0, iend = _materials.Count; i < iend; ++i ) {
			GeoMaterial geoMat = _materials[ i ];
			if ( geoMat != null && geoMat.id.Equals( id ) && geoMat.isLocked == false ) {
				geoMat.isLocked = true;
			}
		}
	}
	
	/// <summary>
	/// Each GeoMaterial decides for itself whether the bundle id applies to it.
	/// </summary>
	public void UnlockAccessoryByBundleID( string bundleId )
	{
		for ( int i = 0, iend = _materials.Count; i < iend; ++i ) {
			GeoMaterial geoMat = _materials[ i ];
			if ( geoMat != null ) {
				geoMat.UnlockAccessoryByBundleID( bundleId );
			}
		}
	}
	
	public void LockAccessoryByBundleID( string bundleId )
	{
		for ( int i = 0, iend = _materials.Count; i < iend; ++i ) {
			GeoMaterial geoMat = _materials[ i ];
			if ( geoMat != null ) {
				geoMat.LockAccessoryByBundleID( bundleId );
			}
		}
	}
	
	/// <summary>
	/// Returns true and sets visibility only when the body part matches and a material with accID
	/// exists; that match also becomes the selection.
	/// </summary>
	public bool EnableRenderFromAccessoryGroup( bool isVisible, string part, string accID )
	{
		if ( _bodyPart.Equals( part ) ) {
			for ( int i = 0, iend = _materials.Count; i < iend; ++i ) {
				if ( SelectMaterialFromID( accID ) ) {
					enable = isVisible;
					return true;
				}
			}
		}
		return false;
	}
	
	public void AddPlayerNameLabel( SkinnedMeshRenderer mesh )
	{
		_playerNameLabelList.Add( mesh );
	}
	
	public void AddTeamNameLabel( SkinnedMeshRenderer mesh )
	{
		_teamNameLabelList.Add( mesh );
	}
	
	public void AddNumberLabel( SkinnedMeshRenderer mesh )
	{
		_numberLabelList.Add( mesh );
	}
	
	/// <summary>
	/// Only the first mesh added registers a material, taken from its shared material. Later meshes
	/// share the materials already registered and return null, as does a null mesh.
	/// </summary>
	public GeoMaterial AddMesh( SkinnedMeshRenderer mesh, AccessoryXMLData xmlData )
	{
		GeoMaterial geoMat = null;
		if ( mesh != null ) {
			if ( _geoList.Count == 0 ) {
				geoMat = AddMaterial( mesh.sharedMaterial, xmlData );
			}
		
			_geoList.Add( mesh );
		}
		return geoMat;
	}
	
	public GeoMaterial AddMaterial( Material material, AccessoryXMLData xmlData )
	{
		return AddMaterial( material, null, xmlData );
	}
	
	public GeoMaterial AddMaterial( Material material, Material childMaterial, AccessoryXMLData xmlData )
	{
		GeoMaterial geoMat = new GeoMaterial( material, childMaterial, xmlData );
		_materials.Add( geoMat );
		return geoMat;
	}
	
	public void UpdateSavedMaterialIndex()
	{
		_savedMatIndex = _selectedMatIndex;
	}
	
	public void SelectLastValidMaterial()
	{
		// A saved index of -1, or one beyond the list such as 5 with 3 materials, falls back to 0;
		// at least one material must exist.
		_selectedMatIndex = _savedMatIndex < 0 || _savedMatIndex >= _materials.Count ? 0 : _savedMatIndex;
		
		for ( int i = 0, iend = _geoList.Count; i < iend; ++i ) {
			_geoList[ i ].sharedMaterial = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
	}
	
	/// <summary>
	/// Searches by Material equality. If mat is absent, the index runs to Count (for example 3) and
	/// is reset to 0, so the first material is shown.
	/// </summary>
	public void SelectMaterialIndex( Material mat )
	{
		_selectedMatIndex = 0;
		while ( _selectedMatIndex < _materials.Count ) {
			if ( _materials[ _selectedMatIndex ].material.Equals( mat ) ) {
				break;
			}
			++_selectedMatIndex;
		}
		
		_selectedMatIndex = _selectedMatIndex >= _materials.Count ? 0 : _selectedMatIndex;
		
		for ( int i = 0; i < _geoList.Count; ++i ) {
			_geoList[ i ].sharedMaterial = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
	}
	
	/// <summary>
	/// Increments before checking, so on false the index is left at Count and the renderers keep
	/// the previous material.
	/// </summary>
	public bool SelectNextMaterial()
	{
		++_selectedMatIndex;
		if ( _selectedMatIndex >= _materials.Count ) {
			return false;
		}
		
		for ( int i = 0; i < _geoList.Count; ++i ) {
			_geoList[ i ].sharedMaterial = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
		
		return true;
	}
	
	/// <summary>
	/// Decrements first, so on false the index is left at -1 and the renderers keep the previous
	/// material.
	/// </summary>
	public bool SelectPrevMaterial()
	{
		--_selectedMatIndex;
		if ( _selectedMatIndex < 0 ) {
			return false;
		}
		
		for ( int i = 0; i < _geoList.Count; ++i ) {
			_geoList[ i ].material = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
		
		return true;
	}
	
	public void SelectFirstMaterial()
	{
		_selectedMatIndex = 0;
	
		for ( int i = 0; i < _geoList.Count; ++i ) {
			_geoList[ i ].material = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
	}
	
	/// <summary>
	/// Uses an exact string match on id; when nothing matches, the selection and renderers are
	/// unchanged.
	/// </summary>
	public bool SelectMaterialFromID( string id )
	{
		for ( int i = 0; i < _materials.Count; ++i ) {
			if ( _materials[ i ].id == id ) {
				_selectedMatIndex = i;
				
				for ( int j = 0; j < _geoList.Count; ++j ) {
					_geoList[ j ].material = _materials[ _selectedMatIndex ].material;
				}
				SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );

				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// With an empty list this sets -1, and the index access below needs at least one material.
	/// </summary>
	public void SelectLastMaterial()
	{
		_selectedMatIndex = _materials.Count - 1;
		
		for ( int i = 0; i < _geoList.Count; ++i ) {
			_geoList[ i ].material = _materials[ _selectedMatIndex ].material;
		}
		SelectChildMaterial( _materials[ _selectedMatIndex ].childMaterial );
	}
	
	/// <summary>
	/// Mutates mat itself: its main texture is swapped to each label group's jersey texture before
	/// that group's copy. Each group therefore receives its own texture along with mat's shader and
	/// properties, and mat ends up holding the number texture.
	/// </summary>
	private void SelectChildMaterial( Material mat )
	{
		// A material with no child leaves the labels as they are.
		if ( mat == null ) {
			return;
		}
		
		JerseyCustomizer jerseyCustomizer = AccessoryCustomizer.instance.labelCustomizer;
		if ( _playerNameLabelList != null ) {
			// Copy original shader settings
			mat.mainTexture = jerseyCustomizer.jerseyPlayerNameMat.mainTexture;
			for ( int i = 0; i < _playerNameLabelList.Count; ++i ) {
				_playerNameLabelList[ i ].sharedMaterial.shader = mat.shader;
				_playerNameLabelList[ i ].sharedMaterial.CopyPropertiesFromMaterial( mat );
			}
		}
		
		if ( _teamNameLabelList != null ) {
			// Copy original shader settings
			mat.mainTexture = jerseyCustomizer.jerseyTeamNameMat.mainTexture;
			for ( int i = 0; i < _teamNameLabelList.Count; ++i ) {
				_teamNameLabelList[ i ].sharedMaterial.shader = mat.shader;
				_teamNameLabelList[ i ].sharedMaterial.CopyPropertiesFromMaterial( mat );
			}
		}
		
		if ( _numberLabelList != null ) {
			// Copy original shader settings
			mat.mainTexture = jerseyCustomizer.jerseyNumberMat.mainTexture;
			for ( int i = 0; i < _numberLabelList.Count; ++i ) {
				_numberLabelList[ i ].sharedMaterial.shader = mat.shader;
				_numberLabelList[ i ].sharedMaterial.CopyPropertiesFromMaterial( mat );
			}
		}
	}
	
	/// <summary>
	/// Clears and nulls every list, so any later member call that reads a list will throw.
	/// </summary>
	public void Destroy()
	{
		if ( _geoList != null ) {
			_geoList.Clear();
		}
		_geoList = null;
				
		_accessoryGroup = null;
		_bodyPart = null;
		
		if ( _materials != null ) {
			_materials.Clear();
		}
		_materials = null;
		
		if ( _playerNameLabelList != null ) {
			_playerNameLabelList.Clear();
		}
		_playerNameLabelList = null;
		
		if ( _teamNameLabelList != null ) {
			_teamNameLabelList.Clear();
		}
		_teamNameLabelList = null;
		
		if ( _numberLabelList != null ) {
			_numberLabelList.Clear();
		}
		_numberLabelList = null;
	}
	
	/// <summary>
	/// Compares against renderer object names using exact, case-sensitive equality.
	/// </summary>
	public bool HasGeoName( string geoName )
	{
		for ( int i = 0; i < _geoList.Count; ++i ) {
			if ( _geoList[ i ].name.Equals( geoName ) ) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Copies each geometry renderer onto target under geoParent through
	/// AccessoryCustomizer.CopySMRenderer.
	/// </summary>
	public void CopyMeshes( GameObject target, Transform geoParent )
	{
		for ( int i = 0; i < _geoList.Count; ++i ) {
			AccessoryCustomizer.CopySMRenderer( _geoList[ i ], target, geoParent );
		}
	}
}
