/*
 * Shows and hides the leaderboard by setting an animator bool.
 */
using UnityEngine;

public class LeaderBoardController : MonoBehaviour {
        /// <summary>
        /// The animator.
        /// </summary>
        public Animator animator;

        /// <summary>
        /// The show.
        /// </summary>
        private bool show;

        /// <summary>
        /// The board starts hidden and inactive with show false, so the first call to
        /// changeShowValue shows it.
        /// </summary>
        void Start(){
            animator = this.gameObject.GetComponent<Animator>();
            show = false;
            this.gameObject.SetActive(false);

        }

        /// <summary>
        /// Showing activates the object before setting isHidden to false. Hiding only sets isHidden
        /// to true and leaves the object active so the animation can play.
        /// </summary>
        public void changeShowValue(){
            show = !show;
            if (show)
            {
               
                this.gameObject.SetActive(true);
                animator.speed =1f;
                animator.SetBool("isHidden", false);
              }
            else{
                
                animator.speed = 1f;
                animator.SetBool("isHidden", true);

                }
                                            
           }
    }
