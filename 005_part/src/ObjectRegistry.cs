/*
 * Keeps every scene node of each added tree by object id, paired with a TransformNode that mirrors
 * the tree's parent links. Adding walks the subtree, registers each entry and subscribes to the
 * node's events. Those events then update transforms or visibility, or register or unregister
 * child subtrees. Removing walks the subtree again, detaches each transform and raises NodeRemoved
 * per id. HitTest asks each transform for component hits at the stored scale and keeps the
 * deepest.
 */
using Vector2 = Point2D;
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Drawing; using System.Drawing.Drawing2D;
internal class ObjectRegistry : ISceneEditor {
	/// <summary>
	/// Entries come parent first, so a duplicate id throws partway through and leaves the earlier
	/// entries of that subtree registered.
	/// </summary>
	public void AddNode(ISceneNode node) {
		var newEntries=BuildEntries(node);
		foreach(var entry in newEntries) {
			Register(entry);
		}
	}
	/// <summary>
	/// The ids come from the registered node's current children in parent-first order; an id that
	/// is not registered makes the indexer throw KeyNotFoundException.
	/// </summary>
	public void RemoveNode(ObjectId id) {
		var ids=CollectIds(entries[id].Item1);
		foreach(var childId in ids) {
			Unregister(childId);
		}
	}
	Action<ObjectId> nodeRemoved;
	public event Action<ObjectId> NodeRemoved {
		add {
			Action<ObjectId> current=nodeRemoved;
			Action<ObjectId> previous;
			do {
				previous=current;
				Action<ObjectId> combined=(Action<ObjectId>)Delegate.Combine(previous,value);
				current=System.Threading.Interlocked.CompareExchange(ref nodeRemoved,combined,previous);
			} while(current!=previous);
		}
		remove {
			Action<ObjectId> current=nodeRemoved;
			Action<ObjectId> previous;
			do {
				previous=current;
				Action<ObjectId> combined=(Action<ObjectId>)Delegate.Remove(previous,value);
				current=System.Threading.Interlocked.CompareExchange(ref nodeRemoved,combined,previous);
			} while(current!=previous);
		}
	}
	/// <summary>
	/// The factors are only stored; they take effect on the next HitTest.
	/// </summary>
	public void Resize(double scaleX,double scaleY) {
		this.scaleX=scaleX;
		this.scaleY=scaleY;
	}
	/// <summary>
	/// Returns null when no component at an eligible depth is within range.
	/// </summary>
	public Tuple<ISceneNode,IEditSession> HitTest(SortedSet<int> depths,bool allDepths,Vector2 point) {
		var hits=FindHits(point);
		var topmost=SelectTopmost(hits,depths,allDepths);
		return topmost;
	}
	public Vector2 ConvertPoint(ObjectId id,Vector2 point) {
		return entries[id].Item2.Transform.utvh(point);
	}
	/// <summary>
	/// This is a recursive parent-first walk; each TransformNode constructor adds itself to its
	/// parent's children, so building the list also builds the transform tree.
	/// </summary>
	static List<Tuple<ISceneNode,TransformNode>> BuildEntries(ISceneNode node,List<Tuple<ISceneNode,TransformNode>> result=null,TransformNode parent=null) {
		if(result==null) {
			result=new List<Tuple<ISceneNode,TransformNode>>();
		}
		var transformNode=new TransformNode(node,parent);
		var entry=new Tuple<ISceneNode,TransformNode>(node,transformNode);
		result.Add(entry);
		var children=node.Children;
		foreach(var child in children) {
			BuildEntries(child,result,transformNode);
		}
		return result;
	}
	/// <summary>
	/// Uses the same traversal order as BuildEntries, so removal visits nodes in the order they
	/// were added.
	/// </summary>
	static List<ObjectId> CollectIds(ISceneNode node,List<ObjectId> result=null) {
		if(result==null) {
			result=new List<ObjectId>();
		}
		result.Add(node.ObjectId);
		var children=node.Children;
		foreach(var child in children) {
			CollectIds(child,result);
		}
		return result;
	}
	/// <summary>
	/// Every registered entry is tested, nested ones included, and each transform checks only its
	/// own node's components.
	/// </summary>
	List<Tuple<ISceneNode,Dictionary<ObjectId,IEditSession>>> FindHits(Vector2 point) {
		var result=new List<Tuple<ISceneNode,Dictionary<ObjectId,IEditSession>>>();
		foreach(var entry in entries.Values) {
			var hits=entry.Item2.FindHits(point,scaleX,scaleY);
			if(hits.Count>0) {
				var item=new Tuple<ISceneNode,System.Collections.Generic.Dictionary<ObjectId,IEditSession>>(entry.Item1,hits);
				result.Add(item);
			}
		}
		return result;
	}
	void Register(Tuple<ISceneNode,TransformNode> entry) {
		// A duplicate is rejected before any handler is attached, so no node is subscribed twice.
		if(entries.ContainsKey(entry.Item1.ObjectId)) {
			throw new Exception("IEditObj2D with Id "+entry.Item1.ObjectId+" can't be added because it is allready present.");
		}
		entry.Item1.Destroyed+=OnDestroyed;
		entry.Item1.Attached+=OnAttached;
		entry.Item1.Activated+=OnActivated;
		entry.Item1.ChildrenAdded+=OnChildrenAdded;
		entry.Item1.ChildrenRemoved+=OnChildrenRemoved;
		entries.Add(entry.Item1.ObjectId,entry);
	}
	void Unregister(ObjectId id) {
		if(!entries.ContainsKey(id)) {
			throw new Exception("IEditObj2D with Id "+id+" can't be removed because it is not present.");
		}
		// Detaching first stops later UpdateTransform and UpdateEnabled cascades from the parent
		// from reaching this node.
		entries[id].Item2.Detach();
		var node=entries[id].Item1;
		node.Destroyed-=OnDestroyed;
		node.Attached-=OnAttached;
		node.Activated-=OnActivated;
		node.ChildrenAdded-=OnChildrenAdded;
		node.ChildrenRemoved-=OnChildrenRemoved;
		entries.Remove(id);
		// The event fires after the entry is gone, so handlers find the id already unregistered.
		RaiseNodeRemoved(id);
	}
	void OnDestroyed(ISceneNode node) {
		entries[node.ObjectId].Item2.UpdateTransform();
	}
	void OnAttached(ISceneNode node) {
		entries[node.ObjectId].Item2.UpdateEnabled();
	}
	void OnActivated(ISceneNode node) {
		entries[node.ObjectId].Item2.UpdateTransform();
	}
	/// <summary>
	/// New children are built under the parent's existing transform node, so the parent must
	/// already be registered.
	/// </summary>
	void OnChildrenAdded(ISceneNode node,System.Collections.Generic.ICollection<ISceneNode> added) {
		foreach(var child in added) {
			var newEntries=BuildEntries(child,new List<Tuple<ISceneNode,TransformNode>>(),entries[node.ObjectId].Item2);
			foreach(var entry in newEntries) {
				Register(entry);
			}
		}
	}
	/// <summary>
	/// Each removed child is unregistered with its whole subtree, and each id raises NodeRemoved.
	/// </summary>
	void OnChildrenRemoved(ISceneNode node,System.Collections.Generic.ICollection<ISceneNode> removed) {
		foreach(var child in removed) {
			var ids=CollectIds(child);
			foreach(var id in ids) {
				Unregister(id);
			}
		}
	}
	void RaiseNodeRemoved(ObjectId id) {
		EventHelper.Raise(nodeRemoved,id);
	}
	readonly Dictionary<ObjectId,Tuple<ISceneNode,TransformNode>> entries=new Dictionary<ObjectId,Tuple<ISceneNode,TransformNode>>();
	double scaleX=1;
	double scaleY=1;
	/// <summary>
	/// Example with eligible hits at depths 2, 5 and 5: 2 is taken first, then the first 5 replaces
	/// it, and the second 5 does not because the comparison is strict. Among equal depths the first
	/// one met wins, and so does a node's first session.
	/// </summary>
	Tuple<ISceneNode,IEditSession> SelectTopmost(IEnumerable<Tuple<ISceneNode,Dictionary<ObjectId,IEditSession>>> hits,SortedSet<int> depths,bool allDepths) {
		Tuple<ISceneNode,IEditSession> topmost=null;
		foreach(var hit in hits) {
			// allDepths skips the filter; otherwise the node's Depth must be in depths.
			if(allDepths||depths.Contains(hit.Item1.Depth)) {
				foreach(var session in hit.Item2.Values) {
					if(topmost==null) {
						topmost=new Tuple<ISceneNode,IEditSession>(hit.Item1,session);
					} else if(hit.Item1.Depth>topmost.Item1.Depth) {
						topmost=new Tuple<ISceneNode,IEditSession>(hit.Item1,session);
					}
				}
			}
		}
		return topmost;
	}
}
