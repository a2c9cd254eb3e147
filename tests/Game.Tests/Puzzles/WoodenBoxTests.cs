/*
 * Checks that box pieces come off only in order. A piece whose ParentPieces are still on stays put
 * when pulled. The bottom also waits for the violet button, and the button waits for the side.
 * Each pull is a 300-pixel swipe to the right, along the pieces' DislocationVector.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class WoodenBoxTests : PuzzleTest
    {
        [Fact]
        public void PiecesComeOffInOrderTheButtonFreesTheLastAndTheBoxIsSolved()
        {
            MainCamera();
            Transform dragLeft = Make<Transform>("DragLeft", position: Vector3.left), dragRight = Make<Transform>("DragRight", position: Vector3.right);
            WoodenBoxPiece Piece(string name, params WoodenBoxPiece[] parents) => Make<WoodenBoxPiece>(name, p =>
            {
                p.MainCamera = Camera.main;
                p.DragPointLeft = dragLeft;
                p.DragPointRight = dragRight;
                p.DislocationVector = Vector3.right;
                // A piece counts as removed once it moves about a unit along DislocationVector,
                // which a 300-pixel pull is enough for here.
                p.DislocationLengthThreshold = 1;
                p.ParentPieces = new List<WoodenBoxPiece>(parents);
            });
            WoodenBoxPiece lid = Piece("Lid"), side = Piece("Side", lid), bottom = Piece("Bottom");
            bottom.RequiresButtonPress = true;
            var box = Make<WoodenBoxSolver>("Box", s =>
            {
                s.Pieces = new List<WoodenBoxPiece> { lid, side, bottom };
                s.ButtonActivationPieces = new List<WoodenBoxPiece> { side };
                s.ButtonTransform = Make<Transform>("VioletButton");
            });
            Hook(box.OnSolved, "solved");
            void Pull(string piece) => Swipe(piece, new Vector2(300, 0));

            // The side is held by the lid, the bottom by the button, the button by the side.
            Pull("Side");
            Pull("Bottom");
            // Pressed while the side is still on, the button does not count, and the side has not
            // moved at all.
            box.OnVioletButtonPress();
            Assert.Equal(Vector3.zero, side.transform.position);
            Assert.False(side.Removed || bottom.Removed || box.VioletButtonPressed);

            Pull("Lid");
            Pull("Side");
            Assert.True(lid.Removed && side.Removed);
            Assert.Empty(Raised);
            // With the side off, the press counts and frees the bottom.
            box.OnVioletButtonPress();
            Pull("Bottom");
            Assert.Equal(new[] { "solved" }, Raised);
            // Ten seconds after solving, the lid and button are destroyed, and Unity's == reports
            // them null.
            PlayerLoop.RunSeconds(10);
            Assert.True(lid == null && box.ButtonTransform == null);
        }
    }
}
