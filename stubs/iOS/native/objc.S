// Stand-in for the Objective-C runtime's message entry points (libobjc) and Foundation's uncaught-exception
// handler calls: no runtime runs here, so every call answers its type's default: zero in the integer and
// floating-point return registers.
	.text
	.globl objc_msgSend
	.globl objc_msgSendSuper
	.globl NSGetUncaughtExceptionHandler
	.globl NSSetUncaughtExceptionHandler
objc_msgSend:
objc_msgSendSuper:
NSGetUncaughtExceptionHandler:
NSSetUncaughtExceptionHandler:
#if defined(__aarch64__)
	mov x0, xzr
	mov x1, xzr
	movi d0, #0
	movi d1, #0
	movi d2, #0
	movi d3, #0
	ret
#elif defined(__x86_64__)
	xorl %eax, %eax
	xorl %edx, %edx
	xorps %xmm0, %xmm0
	xorps %xmm1, %xmm1
	ret
#else
#error unsupported architecture
#endif
	.section .note.GNU-stack,"",%progbits
