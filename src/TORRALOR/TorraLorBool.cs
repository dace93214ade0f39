/*
 * Stores a bool both in a long field passed through CTorraLorWrapper.getXorValue and, when a
 * handle was created as S_BYTE, in native storage through getnvl and setnvl; reads prefer the
 * native copy.
 */
#define USE_SECURE_VAR

using UnityEngine;
using System;
using TORRALOR;

namespace TORRALOR
{
    public class TorraLorBool : TorraLorBase {

        //
        // data
        //
        private long m_value;


        //
        // creator
        //
        public TorraLorBool( bool v = false, bool useNmss = true ) {
            if( useNmss ) {
                createHandle(NM_SECUREVAR_TYPE.S_BYTE);
            }
            // False is not assigned, so the field and the handle keep their initial contents.
            if( v ) {
                value = v;
            }
        }

        ~TorraLorBool() {
            releaseHandle();
        }



        //
        // Accessors
        //

        public bool value {
            get {
                bool value = (CTorraLorWrapper.getXorValue(m_value) == 0) ? false : true;
                if( m_handle != 0 ) {
                    try {
                        // Any nonzero native number reads as true; the setter only ever writes 1
                        // or 0.
                        value = (CTorraLorWrapper.getnvl(m_handle) == 0) ? false : true;
                    }
                    catch(Exception e) {
                        // If the native read throws, the field value computed above is returned
                        // instead.
                        exception(e);
                    }
                }
                return value;
            }
            set {
                m_value = CTorraLorWrapper.getXorValue((value) ? 1 : 0);
                if( m_handle != 0 ) {
                    try {
                        CTorraLorWrapper.setnvl(m_handle, ((value) ? 1 : 0));
                    }
                    catch(Exception e) {
                        exception (e);
                    }
                }
            }
        }
    }
}
