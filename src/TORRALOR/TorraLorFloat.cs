/*
 * Stores a float in a plain field and, when a handle was created as S_FLOAT, in native storage
 * through getfvl and setfvl; the getter returns the native copy whenever a handle exists.
 */
#define USE_SECURE_VAR

using UnityEngine;
using System;
using TORRALOR;

namespace TORRALOR
{
    public class TorraLorFloat : TorraLorBase {

        //
        // data
        //
        private float m_value;


        //
        // creator
        //
        public TorraLorFloat( float v = 0, bool useNmss = true ) {
            if(useNmss) {
                createHandle(NM_SECUREVAR_TYPE.S_FLOAT);
            }
            // Zero is not assigned, so the field keeps its default of 0 and the handle keeps its
            // initial contents.
            if( v != 0 ) {
                value = v;
            }
        }

        ~TorraLorFloat() {
            releaseHandle();
        }



        //
        // Accessors
        //

        public float value {
            get {
                // Unlike the int and bool wrappers, this field holds the raw float without a
                // getXorValue step.
                float value = m_value;
                if( m_handle != 0 ) {
                    try {
                        value = CTorraLorWrapper.getfvl(m_handle);
                    }
                    catch(Exception e) {
                        // A failed native read falls back to the field value.
                        exception(e);
                    }
                }
                return value;
            }
            set {
                m_value = value;
                if( m_handle != 0 ) {
                    try {
                        CTorraLorWrapper.setfvl(m_handle, value);
                    }
                    catch(Exception e) {
                        exception (e);
                    }
                }
            }
        }
    }
}
