/*
 * Base for sync analyzers whose content is held as a Windows Forms TreeNode tree. Each node's Tag
 * carries its BaseElement, and syncHashtable maps navigation IDs to nodes. Navigation keeps two
 * parallel positions from the base class, current for the node and Current for its element. The
 * Begin and End sentinels sit outside the tree, and a step forward from Begin or back from End
 * lands on the root, syncTreeNode. The Has methods report whether a move is possible and the Set
 * methods perform it, staying put when no node exists in that direction. SetCurrent and
 * CloseSyncContent take the base write lock, while the move and test methods take none themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
    /// <summary>
    /// TreeアナライザとSyncアナライザの抽象クラス
    /// </summary>
    public abstract class AbstractSyncAnalyzerOfTree : AbstractSyncAnalyzer
    {
        #region メンバ変数

        /// <summary>
        /// Syncコンテンツのノード
        /// </summary>
        protected TreeNode syncTreeNode;
        /// <summary>
        /// ハッシュテーブル
        /// </summary>
        protected Hashtable syncHashtable;

        #endregion // メンバ変数

        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public AbstractSyncAnalyzerOfTree()
            : base()
        {
            // Both constructors create the table, so lookups never meet a null table; this class
            // itself never adds entries or sets syncTreeNode.
            syncHashtable = new Hashtable();
        }

        /// <summary>
        /// 要素名を指定して初期化を行うコンストラクタ（Objectタグ用）
        /// </summary>
        /// <param name="typeName">要素名</param>
        public AbstractSyncAnalyzerOfTree(string typeName)
            : base(typeName)
        {
            syncHashtable = new Hashtable();
        }

        #endregion // コンストラクタ

        #region 状態遷移メソッド

        /// <summary>
        /// コンテンツを閉じる
        /// </summary>
        public override void CloseSyncContent()
        {
            // Clearing, detaching and the subclass step all run under one write lock, so no other
            // holder of the lock sees them half done.
            rwlock.EnterWriteLock();
            try
            {
                // ハッシュテーブルを削除
                syncHashtable.Clear();

                // Syncのツリーノードを削除
                if (syncTreeNode != null)
                {
                    // Remove detaches the root from its parent node or TreeView. The field keeps
                    // pointing at the detached root, and with the table cleared above,
                    // SetCurrent(string) finds no IDs.
                    syncTreeNode.Remove();
                }

                // 下位クラスの終了処理
                CloseSyncContentCore();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// カレント要素の変更（NAVIIDを指定する）
        /// </summary>
        /// <param name="id">ナビゲーションID</param>
        /// <returns>true:カレント要素の変更に成功した場合、false:変更する要素が見つからなかった</returns>
        public override bool SetCurrent(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Calling before analysis throws InvalidOperationException instead of returning
                // false, and the finally block still releases the lock.
                if (IsAnalyze == true)
                {
                    // Hashtable rejects a null key with ArgumentNullException; this check turns
                    // null into a plain false and treats an empty ID as not found.
                    if (!string.IsNullOrEmpty(id))
                    {
                        // IDに対応する要素を探す
                        TreeNode node = (TreeNode)syncHashtable[id];
                        // The Hashtable indexer returns null for an unknown key, which ends in
                        // false.
                        if (node != null)
                        {
                            // 見つけた場合は現在位置を変更する
                            current = node;
                            // Both positions change together; the node's Tag must hold a
                            // BaseElement, or the cast throws InvalidCastException.
                            Current = (BaseElement)node.Tag;
                            return true;
                        }
                    }
                    // 見つからなかった、nullを指定された場合は失敗
                    return false;
                }
                else
                {
                    throw new InvalidOperationException("IsAnalyze is false.");
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// カレント要素の変更（要素を指定する）
        /// </summary>
        /// <param name="element">要素(nullを指定した場合は失敗)</param>
        /// <returns>true:カレント要素の変更に成功した場合、false:変更する要素が見つからなかった</returns>
        public override bool SetCurrent(BaseElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (IsAnalyze == true)
                {
                    if (element != null)
                    {
                        // Begin and End are matched by type, not by identity, so any element of
                        // those types moves to the shared BaseElement.Begin or BaseElement.End.
                        switch (element.Type)
                        {
                            case ElementType.Begin:
                                Current = BaseElement.Begin;
                                // current is cleared, so every test of current is TreeNode fails
                                // while at a sentinel; only the Begin and End branches of the move
                                // methods leave it.
                                current = null;
                                return true;
                            case ElementType.End:
                                Current = BaseElement.End;
                                current = null;
                                return true;
                            default:
                                // Other elements are found by NaviID alone, so a different object
                                // with the same ID works, and Current becomes the instance stored
                                // in the node, not the argument. An element without a NaviID falls
                                // through to false.
                                if (!string.IsNullOrEmpty(element.NaviID))
                                {
                                    // IDに対応する要素を探す
                                    TreeNode node = (TreeNode)syncHashtable[element.NaviID];
                                    if (node != null)
                                    {
                                        // 見つけた場合は現在位置を変更する
                                        current = node;
                                        Current = (BaseElement)node.Tag;
                                        return true;
                                    }
                                }
                                break;
                        }
                    }
                    // 見つからなかった、nullを指定された場合は失敗
                    return false;
                }
                else
                {
                    throw new InvalidOperationException("IsAnalyze is false.");
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        #endregion // 状態遷移メソッド

        #region 有効判定メソッド

        /// <summary>
        /// 親要素があるかどうかを取得する
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>true:親要素がある、false:親要素がない</returns>
        protected override bool HasParent(object obj)
        {
            // The obj argument is not read; the answer comes from the current node, and at a
            // sentinel current is null, so this returns false.
            if (current is TreeNode)
            {
                // 親要素がない場合はfalseを返す
                if (((TreeNode)current).Parent == null)
                {
                    return false;
                }
                // 親要素がある場合はtrueを返す
                return true;
            }
            // TreeView以外の場合はfalseを返す
            return false;
        }

        /// <summary>
        /// 子要素を持つかどうかを取得する
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>true:子要素を持つ、false:子要素を持たない</returns>
        protected override bool HasElements(object obj)
        {
            // Like HasParent, this ignores obj and checks the current node, so a sentinel position
            // reports no children.
            if (current is TreeNode)
            {
                // 子要素がない場合はfalseを返す
                if (((TreeNode)current).Nodes.Count == 0)
                {
                    return false;
                }
                // 子要素がある場合はtrueを返す
                return true;
            }
            // TreeView以外の場合はfalseを返す
            return false;
        }

        /// <summary>
        /// 順行方向に要素があるかどうかを取得する
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>true:順行方向に要素がある、false:順行方向に要素がなかった</returns>
        protected override bool HasNext(object obj)
        {
            // From Begin a step forward is always possible, because SetNextElement moves to the
            // root even though current is null there.
            if (Current.Type == ElementType.Begin)
            {
                // 現在位置が先頭の場合はtrueを返す
                return true;
            }
            if (current is TreeNode)
            {
                // 現在位置がルートの場合はfalseを返す
                if (current == syncTreeNode)
                {
                    // The root is treated as having no siblings, so this test never reports a move
                    // away from syncTreeNode.
                    return false;
                }
                // 弟要素がない場合はfalseを返す
                if (((TreeNode)current).NextNode == null)
                {
                    // Only siblings count: the last child of a parent reports false rather than
                    // moving on to the parent's next sibling.
                    return false;
                }
                // 弟要素がある場合はtrueを返す
                return true;
            }
            // TreeView以外の場合はfalseを返す
            return false;
        }

        /// <summary>
        /// 逆行方向に要素があるかどうかを取得する
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>true:逆行方向に要素がある、false:逆行方向に要素がなかった</returns>
        protected override bool HasPrev(object obj)
        {
            // Mirror of HasNext: from End a step back reaches the root through SetPrevElement.
            if (Current.Type == ElementType.End)
            {
                // 現在位置が末尾の場合はtrueを返す
                return true;
            }
            if (current is TreeNode)
            {
                // 現在位置がルートの場合はfalseを返す
                if (current == syncTreeNode)
                {
                    // The root never reports a previous sibling, matching the forward rule.
                    return false;
                }
                // 兄要素がない場合はfalseを返す
                if (((TreeNode)current).PrevNode == null)
                {
                    return false;
                }
                // 兄要素がある場合はtrueを返す
                return true;
            }
            // TreeView以外の場合はfalseを返す
            return false;
        }

        #endregion // 有効判定メソッド

        #region カレント要素変更メソッド

        /// <summary>
        /// 順行方向へカレント要素を変更する
        /// </summary>
        protected override void SetNextElement()
        {
            // syncTreeNode must be set before leaving Begin, since its Tag is read here without a
            // null check.
            if (Current.Type == ElementType.Begin)
            {
                // 先頭位置の場合はルートに移動する
                current = syncTreeNode;
                Current = (BaseElement)syncTreeNode.Tag;
                // 終了
                return;
            }
            if (current is TreeNode)
            {
                // With no next sibling the position stays unchanged and nothing signals it;
                // HasNext reports the same case beforehand.
                TreeNode node = ((TreeNode)current).NextNode;
                if (node != null)
                {
                    // カレント要素を順行方向へ変更する
                    current = node;
                    Current = (BaseElement)node.Tag;
                }
            }
        }

        /// <summary>
        /// 逆行方向へカレント要素を変更する
        /// </summary>
        protected override void SetPrevElement()
        {
            // Mirror of the Begin case: leaving End lands on the root.
            if (Current.Type == ElementType.End)
            {
                // 末尾位置の場合はルートに移動する
                current = syncTreeNode;
                Current = (BaseElement)syncTreeNode.Tag;
                // 終了
                return;
            }
            if (current is TreeNode)
            {
                TreeNode node = ((TreeNode)current).PrevNode;
                if (node != null)
                {
                    // カレント要素を逆行方向へ変更する
                    current = node;
                    Current = (BaseElement)node.Tag;
                }
            }
        }

        /// <summary>
        /// カレント要素をひとつ下位へ変更する（子要素の先頭へ変更する）
        /// </summary>
        protected override void SetFirstChildElement()
        {
            // Goes to the first child; a leaf, or a sentinel position with a null current, leaves
            // the position unchanged.
            if (current is TreeNode)
            {
                TreeNodeCollection nodes = ((TreeNode)current).Nodes;
                if (0 < nodes.Count)
                {
                    TreeNode node = nodes[0];
                    current = node;
                    Current = (BaseElement)node.Tag;
                }
            }
        }

        /// <summary>
        /// カレント要素をひとつ下位へ変更する（子要素の末尾へ変更する）
        /// </summary>
        protected override void SetLastChildElement()
        {
            if (current is TreeNode)
            {
                TreeNodeCollection nodes = ((TreeNode)current).Nodes;
                if (0 < nodes.Count)
                {
                    // Example: a node with children A, B and C moves to C here, and to A in
                    // SetFirstChildElement.
                    TreeNode node = nodes[nodes.Count - 1];
                    current = node;
                    Current = (BaseElement)node.Tag;
                }
            }
        }

        /// <summary>
        /// カレント要素をひとつ上位へ変更する
        /// </summary>
        protected override void SetParentElement()
        {
            // A node whose Parent is null stays where it is, which matches HasParent reporting
            // false for it.
            if (current is TreeNode)
            {
                TreeNode node = ((TreeNode)current).Parent;
                if (node != null)
                {
                    // カレント要素をひとつ上位へ変更する
                    current = node;
                    Current = (BaseElement)node.Tag;
                }
            }
        }

        #endregion // カレント要素変更メソッド
    }
}
